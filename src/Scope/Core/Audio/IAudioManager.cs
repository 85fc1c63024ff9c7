/*
 * Audio service contract that adds a mute flag and connection-state events to recording
 * management.
 */
using System;

namespace Scope.Core.Audio
{
  public interface IAudioManager : IRecordingManagement, IService
  {
    event EventHandler Disconnected;
    event EventHandler Connected;
    event EventHandler ConnectionError;
    bool Muted { get; set; }
  }
}
