using System;

namespace Scope.Core
{
    /// <summary>
    /// An <see cref="EventArgs"/> specific for the <see cref="ILogSettingsProvider.LogSettingsChanged"/> event.
    /// </summary>
    public class LogSettingsChangeEventArgs : EventArgs
    {
        /// <summary>
        /// The Log Level.
        /// </summary>
        public LogLevel LogLevel { get; set; }

        /// <summary>
        /// Do we display Network Logs?
        /// </summary>
        public bool UdpKitLogsInUnity { get; set; }

        /// <summary>
        /// Do we display Native logs in unity?
        /// </summary>
        public bool NativeLogsInUnity { get; set; }
    }
}
