using System;

namespace UdpKit {
    /// <summary>
    /// UdpKit's log: one line per message, with level and time, on standard error. A message with
    /// arguments is a composite format string; without arguments it is written as it is.
    /// </summary>
    public static class UdpLog {
        public static void Error(string format, params object[] args) {
            Write("Error", format, args);
        }

        public static void Warn(string format, params object[] args) {
            Write("Warn", format, args);
        }

        public static void Info(string format, params object[] args) {
            Write("Info", format, args);
        }

        public static void Debug(string format, params object[] args) {
            Write("Debug", format, args);
        }

        private static void Write(string level, string format, object[] args) {
            string message = args == null || args.Length == 0 ? format : string.Format(format, args);
            Console.Error.WriteLine($"[UdpKit {level} {DateTime.Now:HH:mm:ss.fff}] {message}");
        }
    }
}
