/*
 * Starts and stops session recording, reporting state, length and availability, with events when
 * state or availability changes.
 */
using System;
using UnityEngine;

namespace Scope.Core
{
  public interface ISessionRecordingService : IService
  {
    RecordingState RecordingState { get; }
    event EventHandler<SessionRecordingState> RecordingStateChange;
    bool IsAvailable { get; }
    event EventHandler AvailabilityChange;
    TimeSpan RecordingLength { get; }
    void Start();
    void Stop();
  }
}
