namespace Scope
{
  /// <summary>
  /// The point of this is to enable us to track where a navigation event is
  /// triggered from. For example, what part of the client triggered a step
  /// request, or a branch condition evaluation ... etc.
  /// 
  /// For standard usages, see <see cref="NavigationSources"/>
  /// </summary>
  public struct NavigationSource
  {
    /// <summary>
    /// Null for default(NavigationSource); two defaults are equal and hash to 0.
    /// </summary>
    private readonly string source;

    public NavigationSource(string source)
    {
      this.source = source;
    }

    public override string ToString()
    {
      return this.source;
    }

    /// <summary>
    /// Equality is ordinal string comparison of the key. The == operator is not overloaded, so it
    /// cannot be used on this struct.
    /// </summary>
    public override bool Equals(object obj)
    {
      if(obj is NavigationSource other) {
        return string.Equals(other.source, this.source);
      } else {
        return false;
      }
    }

    public override int GetHashCode()
    {
      return this.source?.GetHashCode() ?? 0;
    }
  }
}
