/*
 * Builds session recordings in memory for the tests and writes them as JSON lines: a manifest
 * line, then one line per frame. Frame calls chain, and each appends a frame whose pose,
 * projection and image corners are fixed, so tests vary only the timestamp and the events. The
 * static helpers build those events and the vectors and colours they carry. Write serialises the
 * frame list as it stands, so it must follow every Frame call.
 */
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json.Linq;

namespace Scope.Tests
{
    /// <summary>
    /// Writes session files in the format the recorder writes: the manifest, then a frame a line.
    /// </summary>
    public class SessionFile
    {
        /// <summary>
        /// Frames in the order they were added; Write emits them in this order after the manifest.
        /// </summary>
        readonly List<JObject> frames = new List<JObject>();

        /// <summary>
        /// Base64 of the fixed bytes below, which tests pass as the Pixels value of precision data
        /// events.
        /// </summary>
        public static readonly string PixelPng = System.Convert.ToBase64String(new byte[] {
            0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A, 0, 0, 0, 13, 0x49, 0x48, 0x44, 0x52,
            0, 0, 0, 2, 0, 0, 0, 3, 8, 6, 0, 0, 0, 0, 0, 0, 0 });

        public SessionFile Frame(float timestamp, params JObject[] events)
        {
            // Every frame gets the same camera pose, one unit back along z with the identity
            // rotation, and texture corners that span the whole image from (0,0) to (1,1).
            frames.Add(new JObject {
                ["Events"] = new JArray(events), ["Timestamp"] = timestamp,
                ["Position"] = Vector(0, 0, -1), ["Rotation"] = new JObject { ["x"] = 0, ["y"] = 0, ["z"] = 0, ["w"] = 1 },
                ["ProjectionMatrix"] = Projection(), ["ImageTexCords"] = new JObject {
                    ["TopLeft"] = Point(0, 0), ["TopRight"] = Point(1, 0), ["BottomLeft"] = Point(0, 1), ["BottomRight"] = Point(1, 1) } });
            return this;
        }

        /// <summary>
        /// Type 0 creates, 1 deletes and 2 updates; an update also names the property and carries
        /// its value as given.
        /// </summary>
        public static JObject Create(int id, int eventClass) => Event(0, id, eventClass);

        public static JObject Delete(int id, int eventClass) => Event(1, id, eventClass);

        public static JObject Update(int id, int eventClass, int property, JToken data)
        {
            var e = Event(2, id, eventClass);
            e["RecorderEventProperty"] = property;
            e["Data"] = data;
            return e;
        }

        public static JObject Vector(float x, float y, float z) => new JObject { ["x"] = x, ["y"] = y, ["z"] = z };

        static JObject Point(float x, float y) => new JObject { ["x"] = x, ["y"] = y };

        public static JObject Colour(float r, float g, float b) => new JObject { ["r"] = r, ["g"] = g, ["b"] = b, ["a"] = 1 };

        public string Write(string folder)
        {
            // Writing again to the same folder replaces the earlier file.
            var path = Path.Combine(folder, "session.jsonl");
            // Formatting.None keeps each object on a single line, which the one-record-per-line
            // format needs.
            var lines = new List<string> { new JObject {
                ["Version"] = new JObject { ["Major"] = 2, ["Minor"] = 12, ["Maintenance"] = 72, ["Revision"] = 1 },
                ["PlatformScale"] = 1, ["DeviceModel"] = "test", ["DeviceOS"] = "test" }.ToString(Newtonsoft.Json.Formatting.None) };
            frames.ForEach(f => lines.Add(f.ToString(Newtonsoft.Json.Formatting.None)));
            File.WriteAllLines(path, lines);
            return path;
        }

        static JObject Event(int type, int id, int eventClass) =>
            new JObject { ["Type"] = type, ["EventClass"] = eventClass, ["ObjectID"] = id, ["FrameCount"] = 0 };

        static JObject Projection()
        {
            // Stores the perspective matrix for a 60° view, a 4:3 aspect, near 0.1 and far 100
            // under keys m{row}{column}, so row 2, column 3 becomes m23.
            var m = UnityEngine.Matrix4x4.Perspective(60, 4f / 3, 0.1f, 100);
            var json = new JObject();
            for (int r = 0; r < 4; r++)
                for (int c = 0; c < 4; c++)
                    json[$"m{r}{c}"] = m[r, c];
            return json;
        }
    }
}
