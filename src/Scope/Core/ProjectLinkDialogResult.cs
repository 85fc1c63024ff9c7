/*
 * Outcomes of the project link dialog: exit the session, finish it, or cancel.
 */
namespace Scope.Core
{
  public enum ProjectLinkDialogResult
  {
    ExitSession,
    FinishSession,
    Cancel
  }
}
