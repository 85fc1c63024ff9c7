/*
 * Lets the user start, stop, reset and clean up AR tracking, with events for reset and for
 * startable, initialization and stopped state changes.
 */
using System;

namespace Scope.Core
{
  public interface IUserControlledARTrackingService : IUserControlledARTrackingState
  {
    void Cleanup();
    void StopTracking();
    void ResetTracking();
    void StartTracking();

    event Action OnReset;
    event EventHandler ARTrackingStartableStateChanged;
    event EventHandler ARTrackingInitializationStateChanged;
    event EventHandler ARTrackingStoppedStateChanged;
  }
}
