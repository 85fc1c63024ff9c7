/*
 * Adds marker tracker creation for a trackable, with optional extended tracking, and trackable
 * registration.
 */
namespace Scope.Core
{
  public interface ISwitchableMarkerTracker : ISwitchableARTracker
  {
    void CreateTracker( IScopeTrackable scopeTrackable, bool isExtendedTracking );
    IScopeTrackable RegisterTrackable( IScopeTrackable component );
  }
}
