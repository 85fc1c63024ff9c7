// Stand-in for the engine's Application and SystemInfo: quit, platform, data folders under one base folder, log events, host facts.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11,
        LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17, WSAPlayerX86 = 18, WSAPlayerX64 = 19, WSAPlayerARM = 20
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;
        public static event LogCallback logMessageReceivedThreaded;

        /// <summary>
        /// This only sets PlayerLoop.quitRequested. The engine's Quit shuts the running player
        /// down, and it is ignored in the Editor.
        /// </summary>
        public static void Quit() => PlayerLoop.quitRequested = true;

        /// <summary>
        /// These values are fixed here. In the engine, isEditor is true inside the Editor, and
        /// isPlaying is false there outside Play mode.
        /// </summary>
        public static bool isEditor => false;
        public static bool isPlaying => true;
        public static bool isMobilePlatform => false;

        /// <summary>
        /// This gives only WindowsPlayer, OSXPlayer or LinuxPlayer, chosen by the host OS. The
        /// engine also reports editor, mobile and web platforms.
        /// </summary>
        public static RuntimePlatform platform
        {
            get
            {
                switch (Environment.OSVersion.Platform)
                {
                    case PlatformID.Win32NT: return RuntimePlatform.WindowsPlayer;
                    case PlatformID.MacOSX: return RuntimePlatform.OSXPlayer;
                    default: return Directory.Exists("/System/Library") ? RuntimePlatform.OSXPlayer : RuntimePlatform.LinuxPlayer;
                }
            }
        }

        /// <summary>Base folder of every data path: the UNITY_STANDIN_ROOT environment variable, else a folder under the temp dir.</summary>
        public static string BaseFolder
        {
            get
            {
                var root = Environment.GetEnvironmentVariable("UNITY_STANDIN_ROOT");
                return string.IsNullOrEmpty(root) ? Path.Combine(Path.GetTempPath(), "unity-standin") : root;
            }
        }

        static string Folder(string name)
        {
            var path = Path.Combine(BaseFolder, name);
            Directory.CreateDirectory(path);
            return path;
        }

        public static string persistentDataPath => Folder("persistent");
        public static string temporaryCachePath => Folder("cache");
        public static string dataPath => Folder("data");
        public static string streamingAssetsPath => Folder(Path.Combine("data", "StreamingAssets"));

        /// <summary>The last URL passed to OpenURL (nothing is opened).</summary>
        public static string LastOpenedURL { get; private set; }

        public static void OpenURL(string url)
        {
            LastOpenedURL = url;
            Debug.Log("OpenURL: " + url);
        }

        static readonly Queue<KeyValuePair<string, KeyValuePair<string, LogType>>> threadedLogs = new Queue<KeyValuePair<string, KeyValuePair<string, LogType>>>();

        /// <summary>Raises the log events; messages from other threads reach logMessageReceived on the next frame, as in the engine.</summary>
        internal static void RaiseLog(string condition, string stackTrace, LogType type)
        {
            logMessageReceivedThreaded?.Invoke(condition, stackTrace, type);
            bool main = PlayerLoop.MainThreadId == 0 || PlayerLoop.MainThreadId == Thread.CurrentThread.ManagedThreadId;
            if (main) logMessageReceived?.Invoke(condition, stackTrace, type);
            else lock (threadedLogs) threadedLogs.Enqueue(new KeyValuePair<string, KeyValuePair<string, LogType>>(condition, new KeyValuePair<string, LogType>(stackTrace, type)));
        }

        internal static void FlushThreadedLogs()
        {
            while (true)
            {
                KeyValuePair<string, KeyValuePair<string, LogType>> e;
                lock (threadedLogs) { if (threadedLogs.Count == 0) return; e = threadedLogs.Dequeue(); }
                logMessageReceived?.Invoke(e.Key, e.Value.Key, e.Value.Value);
            }
        }

        internal static void ResetLogging()
        {
            logMessageReceived = null;
            logMessageReceivedThreaded = null;
            lock (threadedLogs) threadedLogs.Clear();
        }
    }

    public static class SystemInfo
    {
        public static string deviceName => Environment.MachineName;
    }
}
