/*
 * User app settings for developer mode, minimum and maximum listen port, native log routing and
 * log level, with events for developer mode and log changes.
 */
using System;

namespace Scope.Core
{
  /// <summary>
  /// The settings for the user app.
  /// </summary>
  public interface ISettingsService : IService
  {
    bool IsDeveloper { get; set; }
    int BoltMinListenPort { get; set; }
    int BoltMaxListenPort { get; set; }
    bool UdpKitLogsInUnity { get; set; }
    bool NativeLogsInUnity { get; set; }
    LogLevel LogLevel { get; set; }
    event EventHandler<bool> IsDeveloperChange;
    event EventHandler<LogSettingsChangeEventArgs> LogSettingsChange;
  }
  /// <summary>
  /// Declared in rising severity, Debug 0 through Error 3.
  /// </summary>
  public enum LogLevel
  {
    Debug,
    Info,
    Warn,
    Error
  }
}
