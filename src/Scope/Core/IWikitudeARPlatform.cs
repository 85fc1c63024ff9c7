/*
 * Switches an AR platform between marker, markerless or no tracking, raising CurrentTrackerChanged
 * when the active tracker type changes, and shows or hides tracked content.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using Scope.RemoteAR;

namespace Scope.Core
{
  public enum WikitudeTrackerType
  {
    None,
    Markerless,
    Marker
  }

  public interface IWikitudeARPlatform : IService
  {
    WikitudeTrackerType CurrentTrackerType { get; }
    event EventHandler CurrentTrackerChanged;

    void CreateMarkerTracker( IEnumerable<IScopeTrackable> scopeTrackables, bool extendedTrackingEnabled );

    void StartMarkerlessTracker();

    void DisableTracking();

    void SetContentVisible( bool visible );
  }
}
