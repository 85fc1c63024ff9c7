/*
 * Session lifecycle events for configure requested, created, exited, finished and screenshot
 * uploaded; all but SessionFinished carry typed arguments.
 */
using System;

namespace Scope.Core
{
  /// <summary>
  /// Event provider interface for AR sessions.
  /// </summary>
  public interface IScenarioSessionEventer
  {
    event EventHandler<ConfigureSessionEventArgs> ConfigureSessionRequested;
    event EventHandler<SessionCreatedEventArgs> SessionCreated;
    event EventHandler<SessionExitedEventArgs> SessionExited;
    event EventHandler<ScenarioScreenshotUploadedEvent> ScreenshotUploaded;
    event EventHandler SessionFinished;
  }
}
