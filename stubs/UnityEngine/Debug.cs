// Stand-in for the engine's Debug and logger: messages go through a replaceable log handler to the console and the Application log events.
using System;
using System.Globalization;

namespace UnityEngine
{
    public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

    public interface ILogHandler
    {
        void LogFormat(LogType logType, Object context, string format, params object[] args);
        void LogException(Exception exception, Object context);
    }

    public interface ILogger : ILogHandler
    {
        ILogHandler logHandler { get; set; }
        bool logEnabled { get; set; }
        LogType filterLogType { get; set; }
        void Log(LogType logType, object message);
        void LogException(Exception exception);
    }

    /// <summary>Writes to the console (errors to stderr) and raises Application.logMessageReceived.</summary>
    public sealed class ConsoleLogHandler : ILogHandler
    {
        public void LogFormat(LogType logType, Object context, string format, params object[] args)
        {
            var text = args == null || args.Length == 0 ? format : string.Format(CultureInfo.InvariantCulture, format, args);
            // Log and Warning messages get an empty stack trace here. By default the engine passes
            // a script stack trace to the log events for every log type.
            Write(text, logType, logType == LogType.Error || logType == LogType.Assert ? new System.Diagnostics.StackTrace(3, true).ToString() : "");
        }

        public void LogException(Exception exception, Object context)
        {
            if (exception == null) return;
            Write($"{exception.GetType().Name}: {exception.Message}", LogType.Exception, exception.StackTrace ?? "");
        }

        static void Write(string text, LogType type, string stackTrace)
        {
            if (type == LogType.Log || type == LogType.Warning) Console.Out.WriteLine(text);
            else Console.Error.WriteLine(type == LogType.Exception ? text + Environment.NewLine + stackTrace : text);
            Application.RaiseLog(text, stackTrace, type);
        }
    }

    public class Logger : ILogger
    {
        public Logger(ILogHandler logHandler) { this.logHandler = logHandler; }
        public ILogHandler logHandler { get; set; }
        public bool logEnabled { get; set; } = true;
        public LogType filterLogType { get; set; } = LogType.Log;

        /// <summary>
        /// With filterLogType set to Exception, every type passes here. In that case the engine
        /// lets only exceptions through.
        /// </summary>
        public bool IsLogTypeAllowed(LogType logType) =>
            logEnabled && (logType == LogType.Exception || filterLogType == LogType.Exception || logType <= filterLogType);

        static string Text(object message) => message == null ? "Null" : message is IFormattable f ? f.ToString(null, CultureInfo.InvariantCulture) : message.ToString();

        public void Log(LogType logType, object message) => Log(logType, message, null);
        public void Log(LogType logType, object message, Object context)
        {
            if (IsLogTypeAllowed(logType)) logHandler?.LogFormat(logType, context, "{0}", Text(message));
        }
        public void LogException(Exception exception) => LogException(exception, null);
        public void LogException(Exception exception, Object context)
        {
            if (logEnabled) logHandler?.LogException(exception, context);
        }
        public void LogFormat(LogType logType, Object context, string format, params object[] args)
        {
            if (IsLogTypeAllowed(logType)) logHandler?.LogFormat(logType, context, format, args);
        }
    }

    public static class Debug
    {
        static readonly ILogHandler DefaultHandler = new ConsoleLogHandler();
        public static ILogger unityLogger { get; } = new Logger(DefaultHandler);

        internal static void ResetLogger()
        {
            unityLogger.logHandler = DefaultHandler;
            unityLogger.logEnabled = true;
            unityLogger.filterLogType = LogType.Log;
        }

        public static void Log(object message) => unityLogger.Log(LogType.Log, message);
        public static void LogWarning(object message) => unityLogger.Log(LogType.Warning, message);
        public static void LogError(object message) => unityLogger.Log(LogType.Error, message);
        public static void LogException(Exception exception) => unityLogger.LogException(exception);
        public static void LogException(Exception exception, Object context) => unityLogger.LogException(exception, context);
        public static void LogFormat(string format, params object[] args) => unityLogger.LogFormat(LogType.Log, null, format, args);
        public static void LogErrorFormat(string format, params object[] args) => unityLogger.LogFormat(LogType.Error, null, format, args);
    }
}

namespace UnityEngine.Assertions
{
    /// <summary>
    /// Empty here, whereas the engine's Assert carries IsTrue, AreEqual and the other check
    /// methods.
    /// </summary>
    public static class Assert { }
}
