/*
 * Tests the session frame renderer both end to end and in pieces. One test runs the built
 * executable under mono on a video made by ffmpeg. Another builds the scene in process and records
 * what the annotation views show at each rendered frame. Others check argument handling, the
 * decoding of each event kind and the timing of the annotation player. Session builds the shared
 * five-frame recording, and Describe turns the live scene into text so each frame can be compared
 * as a string. Each test writes into its own temporary folder, which Dispose deletes after
 * resetting the player loop.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using Scope.RemoteAR;
using Scope.RemoteAR.SessionPlayback;
using Scope.RemoteAR.UI.Annotation;
using Scope.SessionFrameRenderer;
using UnityEngine;
using Xunit;
using static Scope.Tests.SessionFile;

namespace Scope.Tests
{
    [Collection("Engine")]
    public class SessionFrameRendererTests : IDisposable
    {
        /// <summary>
        /// Event class and property numbers as they are written to the file. ReadsEachEventKind
        /// casts the property numbers to RecorderEventProperty, so they must match that enum. The
        /// Colour constant hides SessionFile.Colour, which is why the method is called by its full
        /// name.
        /// </summary>
        const int Arrow = 0, Highlight = 1, Line = 2, Cursor = 3, SpeechBubble = 4, Workspace = 5;
        const int Colour = 0, Visible = 1, LocalPosition = 2, MaxSize = 4, Points = 5, Thickness = 6, World = 7, Text = 9, PrecisionData = 11;

        /// <summary>
        /// xUnit builds a new instance for each test, so each test gets a fresh folder.
        /// </summary>
        readonly string folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "r1-" + Guid.NewGuid())).FullName;

        public void Dispose()
        {
            PlayerLoop.Reset();
            Directory.Delete(folder, true);
        }

        /// <summary>
        /// Five frames, 100 apart. The first creates one annotation of each class, and the second
        /// sets a property on each. The third shows the arrow and the workspace. The fourth deletes
        /// the arrow and the line and hides the workspace. The last is empty.
        /// </summary>
        static SessionFile Session() => new SessionFile()
            .Frame(1000, Create(1, Arrow), Create(2, Line), Create(3, Cursor), Create(4, Highlight), Create(5, SpeechBubble), Create(6, Workspace))
            .Frame(1100, Update(1, Arrow, LocalPosition, Vector(1, 2, 3)), Update(1, Arrow, Colour, SessionFile.Colour(1, 0, 0)),
                Update(2, Line, Points, new JArray(Vector(0, 0, 0), Vector(1, 0, 0), Vector(1, 1, 0))), Update(2, Line, Thickness, 0.5f),
                Update(3, Cursor, World, Vector(0, 1, 0)), Update(4, Highlight, MaxSize, 2f), Update(5, SpeechBubble, Text, "hello"),
                Update(6, Workspace, PrecisionData, new JObject { ["Timestamp"] = 1100, ["Pixels"] = PixelPng }))
            .Frame(1200, Update(1, Arrow, Visible, true), Update(6, Workspace, Visible, true))
            .Frame(1300, Delete(1, Arrow), Delete(2, Line), Update(6, Workspace, Visible, false))
            .Frame(1400);

        [Fact]
        public void RendersTheSessionOverTheVideoFromTheStart()
        {
            var video = Path.Combine(folder, "in.mp4");
            // Makes a one-second, 64×48 solid blue clip at 10 frames a second to use as the input
            // video.
            Run("ffmpeg", $"-v error -f lavfi -i color=c=blue:s=64x48:d=1:r=10 \"{video}\"");
            var output = Path.Combine(folder, "out.mp4");

            // The arguments are the session path, 10, 64, 48, the video and the output, matching
            // the rate and size of the clip.
            var log = RunRenderer($"\"{Session().Write(folder)}\" 10 64 48 \"{video}\" \"{output}\"");

            Assert.Contains("Session Rendered Successfully", log);
            Assert.True(new FileInfo(output).Length > 0);
            var duration = double.Parse(Run("ffprobe", $"-v error -show_entries format=duration -of csv=p=0 \"{output}\""),
                System.Globalization.CultureInfo.InvariantCulture);
            // The output should last about as long as the one-second input.
            Assert.InRange(duration, 0.9, 1.2);
        }

        [Fact]
        public void QuitsOnMissingOrBadArguments()
        {
            // Three arguments are too few, so the renderer must quit early; the absent ffmpeg
            // version banner shows that ffmpeg was never started.
            var log = RunRenderer("a.jsonl 10 64");
            Assert.Contains("Requires annotation json path", log);
            Assert.DoesNotContain("ffmpeg version", log);

            // A word where a number belongs must lead to the exception message, not to a rendered
            // session.
            log = RunRenderer("a.jsonl ten 64 48 in.mp4 out.mp4");
            Assert.Contains("Quiting due to exception", log);
            Assert.DoesNotContain("Session Rendered Successfully", log);
        }

        [Fact]
        public void ViewsFollowTheRecordedEvents()
        {
            global::Program.BuildScene();
            var factory = UnityEngine.Object.FindObjectOfType<PlaybackAnnotationUIControlFactory>();
            var frames = new List<string>();
            // Each frame buffer the renderer writes triggers a description of the scene as it
            // stands at that moment.
            var writer = new FrameWriter(() => frames.Add(Describe()));

            new SessionFrameRendererApplication(new LocalRecordingManifestLoader(), factory)
                .RenderToStream(8, 6, 10, writer, Session().Write(folder));

            // There are five buffers, each 8×6 pixels at 4 bytes a pixel, so 192 bytes. The first
            // frame shows the arrow before its updates, and the second has the updates applied.
            // The third shows the arrow and the precision image. The fourth has lost the arrow and
            // the line and hidden the precision image again. The fifth frame is not checked.
            Assert.Equal(5, writer.Frames);
            Assert.All(writer.Sizes, size => Assert.Equal(8 * 6 * 4, size));
            Assert.Equal("arrow (0.00, 0.00, 0.00) RGBA(0.000, 0.000, 1.000, 1.000) hidden|line 0|cursor|highlight|bubble |precision off", frames[0]);
            Assert.Equal("arrow (1.00, 2.00, 3.00) RGBA(1.000, 0.000, 0.000, 1.000) hidden|line 2|cursor|highlight|bubble hello|precision off", frames[1]);
            Assert.Equal("arrow (1.00, 2.00, 3.00) RGBA(1.000, 0.000, 0.000, 1.000) shown|line 2|cursor|highlight|bubble hello|precision on", frames[2]);
            Assert.Equal("cursor|highlight|bubble hello|precision off", frames[3]);
        }

        [Theory]
        [InlineData(Colour, typeof(UpdateColorEvent))]
        [InlineData(Visible, typeof(UpdateBoolEvent))]
        [InlineData(LocalPosition, typeof(UpdateVector3Event))]
        [InlineData(MaxSize, typeof(UpdateFloatEvent))]
        [InlineData(Points, typeof(UpdateVector3ArrayEvent))]
        [InlineData(Text, typeof(UpdateStringEvent))]
        [InlineData(PrecisionData, typeof(UpdatePrecisionFrameDataEvent))]
        public void ReadsEachEventKind(int property, Type eventType)
        {
            // Picks a value of the JSON shape each property expects; the last branch covers
            // PrecisionData.
            var data = property == Colour ? SessionFile.Colour(1, 0, 0) : property == Visible ? true
                : property == LocalPosition ? Vector(1, 2, 3) : property == MaxSize ? 2f
                : property == Points ? new JArray(Vector(1, 2, 3)) : property == Text ? "hi"
                : (JToken)new JObject { ["Pixels"] = PixelPng };
            var line = File.ReadAllLines(new SessionFile().Frame(5, Create(1, Arrow), Update(1, Arrow, property, data), Delete(1, Arrow)).Write(folder))[1];

            var events = new SessionArtifactDeserializer().DeserializeFrameRecord(line).Events.ToList();

            Assert.IsType<CreateRecorderEvent>(events[0]);
            Assert.IsType(eventType, events[1]);
            Assert.Equal((RecorderEventProperty)property, ((UpdateRecorderEvent)events[1]).RecorderEventProperty);
            Assert.Equal(RecorderEventClass.ARROW, events[1].EventClass);
            Assert.IsType<DeleteRecorderEvent>(events[2]);
        }

        [Fact]
        public void PlayerConsumesTheFramesDueAtAGivenTime()
        {
            // Frames at 1000, 1100 and 1300, so the delete lies 300 after the first.
            var recording = new SessionDataRecording(File.OpenRead(new SessionFile()
                .Frame(1000, Create(1, Arrow)).Frame(1100, Update(1, Arrow, Visible, true)).Frame(1300, Delete(1, Arrow)).Write(folder)),
                new SessionArtifactDeserializer());
            var player = new AnnotationPlayer(new PlaybackAnnotationFactory());
            var log = new List<string>();
            player.ArrowAnnotationAdded += (s, e) => log.Add("added");
            player.AfterAnnotationDeleted += (s, e) => log.Add("deleted");
            player.SetPlaybackDataSource(recording);

            // The first two frames are due at once: a frame is consumed one frame-gap early.
            Assert.True(player.Update(0));
            Assert.Equal(new[] { "added" }, log);
            // At 0.29 the delete frame, 0.3 after the start, is not yet due. At 0.31 it is
            // consumed, and that call returns false.
            Assert.True(player.Update(0.29f));
            Assert.Single(log);
            Assert.False(player.Update(0.31f));
            Assert.Equal(new[] { "added", "deleted" }, log);
        }

        static string Describe()
        {
            // Lists the views by kind in a fixed order: arrows with their local position, material
            // colour and active state; lines with their point count; then cursors, highlights,
            // bubble texts and whether a Precision Image object is found. The parts are joined
            // with |, so views that no longer exist simply drop out.
            var parts = new List<string>();
            foreach (var arrow in Views<ArrowAnnotationView>())
            {
                // Passing true includes inactive children, so the colour is read even while the
                // arrow is hidden.
                var renderer = arrow.gameObject.GetComponentInChildren<MeshRenderer>(true);
                parts.Add($"arrow {arrow.transform.localPosition} {renderer.material.color} {(arrow.gameObject.activeSelf ? "shown" : "hidden")}");
            }
            foreach (var line in Views<LineAnnotationView>())
                parts.Add($"line {line.GetComponent<LineRenderer>().positionCount}");
            parts.AddRange(Views<CursorAnnotationView>().Select(c => "cursor"));
            parts.AddRange(Views<HighlightAnnotationView>().Select(c => "highlight"));
            parts.AddRange(Views<SpeechBubbleAnnotationView>()
                .Select(b => "bubble " + b.gameObject.GetComponentInChildren<TMPro.TMP_InputField>(true).text));
            parts.Add("precision " + (GameObject.Find("Precision Image") != null ? "on" : "off"));
            return string.Join("|", parts);
        }

        /// <summary>
        /// The views built for the session, shown or hidden, without the prefabs they are cloned from.
        /// </summary>
        static IEnumerable<T> Views<T>() where T : Component =>
            UnityEngine.Object.FindObjectsOfType<T>(true).Where(v => v.transform.root.name != "Prefabs");

        string RunRenderer(string arguments)
        {
            // The renderer executable is expected beside the test assembly, and it runs with one
            // extra environment variable pointing at the test's folder.
            var exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SessionFrameRenderer.exe");
            return Run("mono", $"\"{exe}\" {arguments}", ("UNITY_STANDIN_ROOT", folder));
        }

        /// <summary>
        /// Runs a program to its end and returns what it printed, with the output of the programs
        /// it started, which share its streams.
        /// </summary>
        static string Run(string program, string arguments, params (string, string)[] environment)
        {
            var info = new ProcessStartInfo(program, arguments)
                { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true };
            foreach (var (name, value) in environment)
                info.EnvironmentVariables[name] = value;
            using (var process = Process.Start(info))
            {
                // Standard error is drained in the background while standard output is read, so a
                // child that fills one pipe cannot block waiting on the other. The error text is
                // appended after all of the output rather than interleaved with it.
                var error = process.StandardError.ReadToEndAsync();
                var output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                return output + error.Result;
            }
        }

        /// <summary>
        /// Takes the place of the renderer's output stream. Each byte-array Write counts as one
        /// frame, records its length and runs the callback, and no bytes are kept. Other Write
        /// overloads still go to the unused MemoryStream.
        /// </summary>
        class FrameWriter : BinaryWriter
        {
            readonly Action onFrame;
            public int Frames => Sizes.Count;
            public readonly List<int> Sizes = new List<int>();

            public FrameWriter(Action onFrame) : base(new MemoryStream()) { this.onFrame = onFrame; }

            public override void Write(byte[] buffer)
            {
                Sizes.Add(buffer.Length);
                onFrame();
            }
        }
    }
}
