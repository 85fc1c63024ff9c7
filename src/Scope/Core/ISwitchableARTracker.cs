/*
 * Tracker started and stopped on demand; screen-point conversion answers through an event with a
 * flag and 2D and 3D points.
 */
using System;
using UnityEngine;

namespace Scope.Core
{
  public interface ISwitchableARTracker
  {
    void StartTracking();
    void StopTracking();

    event Action<bool, Vector2, Vector3> ScreenConversionComputed;
    void ConvertScreenCoordinate( Vector2 screenCoordinate );

    event Action TrackingEstablished;
    event Action TrackingLost;
  }
}
