/*
 * Read-only AR tracking flags: started, stopped, and whether starting is allowed.
 */
namespace Scope.Core
{
  public interface IUserControlledARTrackingState
  {
    bool IsStarted { get; }
    bool IsStopped { get; }
    bool CanStart { get; }
  }
}
