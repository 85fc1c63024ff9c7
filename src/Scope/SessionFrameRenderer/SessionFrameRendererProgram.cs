/*
 * Player entry point that renders a recorded session's annotations over a video. Start reads six
 * trailing command-line arguments. Run then launches ffmpeg with two inputs: the video, and raw
 * RGBA frames piped through stdin. It hands the stdin writer to SessionFrameRendererApplication to
 * fill. ffmpeg scales the video to the frame size and overlays the vertically flipped frames on
 * it. Any logged exception quits the player, and the class serves as the coroutine executor by
 * forwarding to MonoBehaviour.
 */
using System.Collections;

namespace Scope.SessionFrameRenderer
{
    using Scope.Core;
    using Scope.Core.Logging;
    using Scope.RemoteAR.SessionPlayback;
    using System;
    using System.Diagnostics;
    using System.IO;
    using UnityEngine;

    public class SessionFrameRendererProgram : MonoBehaviour, ICoroutineExecutor
    {
        /// <summary>
        /// Goes to the MonoBehaviour's StartCoroutine, the same as the explicit
        /// ICoroutineExecutor.StartCoroutine below.
        /// </summary>
        public Coroutine RunOnCoroutine(IEnumerator coroutine)
        {
            return StartCoroutine(coroutine);
        }

        [SerializeField] 
        string mainfestUrl;

        private SessionFrameRendererApplication application;
        const string airbrakeProjectId = "YOUR_AIRBRAKE_PROJECT_ID";
        const string airbrakeProjectKey = "YOUR_AIRBRAKE_PROJECT_KEY";
        AirbrakeEventNotifier airbrakeEventNotifier;

        /// <summary>
        /// The log callback is hooked in Awake, which runs before Start, so exceptions thrown while
        /// parsing or rendering reach HandleLog.
        /// </summary>
        void Awake()
        {
            this.airbrakeEventNotifier =
                new AirbrakeEventNotifier(airbrakeProjectId, airbrakeProjectKey, new WWWFactory());
            Application.logMessageReceived += HandleLog;
        }

        void HandleLog(string logString, string stackTrace, LogType type)
        {
            // Only LogType.Exception quits here; messages from LogError, such as the argument
            // message in Start, do not.
            if (type == LogType.Exception)
            {
                UnityEngine.Debug.Log("Quiting due to exception");
                // Invoke finds Exit by name on this MonoBehaviour, so renaming Exit breaks this
                // call without a compile error.
                Invoke("Exit", 0.0f);
            }
        }

        private void Exit()
        {
            Application.Quit();
        }

        void Start()
        {
            // In the editor this returns at once, so no arguments are parsed and ffmpeg is not
            // started.
            if (Application.isEditor) return;

            string outputFile = null;
            string annotationPath = null;
            string videoPath = null;

            int framerate = 0;
            int height = 0;
            int width = 0;

            var args = Environment.GetCommandLineArgs();
            UnityEngine.Debug.Log(Environment.CommandLine);
            // args[0] is the executable, so seven entries are the minimum for six values; only the
            // last six are read, so earlier flags are ignored. Example: app a.json 30 1280 720
            // in.mp4 out.mp4 gives framerate 30, width 1280, height 720.
            if (args.Length < 7)
            {
                UnityEngine.Debug.LogError("Requires annotation json path, output framerate, output width, output height, input video file, and output directory file path");
                Invoke("Exit", 0.0f);
                return;
            }
            else
            {
                annotationPath = args[args.Length - 6];
                // Int32.Parse throws on non-numeric text; the unhandled exception is logged as an
                // exception, and HandleLog then quits.
                framerate = Int32.Parse(args[args.Length - 5]);
                width = Int32.Parse(args[args.Length - 4]);
                height = Int32.Parse(args[args.Length - 3]);
                videoPath = args[args.Length - 2];
                outputFile = args[args.Length - 1];
            }

            this.Run(height, width, framerate, annotationPath, videoPath, outputFile);
            UnityEngine.Debug.Log("Session Rendered Successfully");
            Application.Quit();

        }

        void Run(int height, int width, int framerate, string annotationPath, string inputVideo, string outputFile)
        {
            // Options before each -i apply to that input: first the video, then raw RGBA frames of
            // width x height at framerate read from stdin ("-"). -y overwrites the output file.
            var arguments = $"-fflags +discardcorrupt -y -i {QuoteArgument(inputVideo)} " +
                            $"-s {width}x{height} " +
                            $"-framerate {framerate} -f rawvideo -pix_fmt rgba " +
                            $" -i - -filter_complex 'scale2ref[a][b],[b]vflip[b];[a][b]overlay' " +
                            $"{QuoteArgument(outputFile)} ";


            ProcessStartInfo processInfo = new ProcessStartInfo("ffmpeg", arguments);

            // Redirecting standard input requires UseShellExecute to be false.
            processInfo.UseShellExecute = false;
            processInfo.RedirectStandardInput = true;

            // Disposing the writer closes ffmpeg's stdin, which ends the piped frame input so
            // ffmpeg can finish the output.
            using (var stream = new BinaryWriter(Process.Start(processInfo).StandardInput.BaseStream))
            {
                var reader = new LocalRecordingManifestLoader();
                // GetComponent returns null if no such component is on this GameObject.
                var uiFactory = GetComponent<PlaybackAnnotationUIControlFactory>();
                application = new SessionFrameRendererApplication(reader, uiFactory);

                application.RenderToStream(width, height, framerate, stream, annotationPath);
            }
        }

        static string QuoteArgument(string value)
        {
            // Example: my "clip".mp4 becomes "my \"clip\".mp4"; null becomes an empty quoted
            // argument "".
            return "\"" + (value ?? string.Empty).Replace("\"", "\\\"") + "\"";
        }

        /// <summary>
        /// The explicit implementations forward to MonoBehaviour's own coroutine methods, so
        /// coroutines are tied to this object.
        /// </summary>
        Coroutine ICoroutineExecutor.StartCoroutine(IEnumerator coroutine)
        {
            return base.StartCoroutine(coroutine);
        }

        void ICoroutineExecutor.StopCoroutine(IEnumerator coroutine)
        {
            base.StopCoroutine(coroutine);
        }
    }
}
