namespace Scope
{
  public static class VisibilityExtensions
  {
    /// <summary>
    /// Computes the OR of two visibilities, with the exception of Custom. Custom is not put on the
    /// hierarchy, and so should not be considered when taking logical ORs or ANDs
    /// </summary>
    public static bool MoreVisible(this Visibility lhs, Visibility rhs)
    {
        // Custom is not part of the ordering. Compared with Custom, the other value is judged by
        // its position relative to Ghosted or Solid.
        if (lhs == Visibility.Custom || rhs == Visibility.Custom)
        {
          if (lhs == rhs)
          {
            return false;
          }
          else if (lhs == Visibility.Custom)
          {
            return rhs <= Visibility.Ghosted;
          }
          else
          {
            return lhs >= Visibility.Solid;
          }
        }

        // Without Custom, a higher enum value means more visible.
        return lhs > rhs;
    }

    public static bool LessVisible(this Visibility lhs, Visibility rhs)
    {
        return rhs.MoreVisible(lhs);
    }
  }
}
