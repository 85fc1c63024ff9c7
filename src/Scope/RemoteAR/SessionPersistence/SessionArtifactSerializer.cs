/*
 * Turns recording manifests and frame records into compact JSON with Json.NET. Both public
 * overloads go through one routine that attaches KeysJsonConverter for the Unity vector, matrix,
 * color and quaternion types. Each of those is then written as a plain object of its named
 * components instead of through default member serialization. The converter only writes; reading
 * any of these types falls back to Json.NET's default handling.
 */
using Newtonsoft.Json;
using System.Linq;
using UnityEngine;
using Newtonsoft.Json.Linq;
using System;

namespace Scope.RemoteAR.SessionPersistence
{
    public interface ISessionArtifactSerializer
    {
        string Serialize(RecordingManifest recordingManifest);
        string Serialize(FrameRecord frameRecord);
    }

    public class SessionArtifactSerializer : ISessionArtifactSerializer
    {
        public string Serialize(RecordingManifest recordingManifest)
        {
            return BaseSerialize(recordingManifest);
        }

        public string Serialize(FrameRecord frame)
        {
            return BaseSerialize(frame);
        }
        /// <summary>
        /// Formatting.None emits no line breaks, which keeps each artifact on one line, as
        /// SessionFileRecorder's line-per-record log needs. For example, a Position of (1, 2, 3)
        /// appears as {"x":1.0,"y":2.0,"z":3.0}. A new converter is built on each call.
        /// </summary>
        private string BaseSerialize(object obj)
        {
            string result = JsonConvert.SerializeObject(obj, Formatting.None, new KeysJsonConverter(typeof(UnityEngine.Vector3), typeof(UnityEngine.Matrix4x4), typeof(UnityEngine.Color), typeof(UnityEngine.Vector2), typeof(UnityEngine.Quaternion)));
            return result;
        }
    }

    public class KeysJsonConverter : JsonConverter
    {
        /// <summary>
        /// Holds the types this converter claims; only those also handled in WriteJson can be
        /// written without an exception.
        /// </summary>
        private readonly Type[] _types;

        public KeysJsonConverter(params Type[] types)
        {
            _types = types;
        }

        /// <summary>
        /// Dispatches on the exact runtime type and builds a JObject from an anonymous object
        /// holding just the components. A Matrix4x4 becomes sixteen fields, m00 to m33, row index
        /// first and then column. A type passed to the constructor but not handled here throws
        /// NotImplementedException.
        /// </summary>
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            JObject t;
            if (value.GetType() == typeof(Vector3))
            {
                Vector3 v = (Vector3)value;
                t = JObject.FromObject(new
                {
                    x = v.x,
                    y = v.y,
                    z = v.z
                });
            }
            else if (value.GetType() == typeof(Vector2))
            {
                Vector2 v = (Vector2)value;
                t = JObject.FromObject(new
                {
                    x = v.x,
                    y = v.y
                });
            }
            else if (value.GetType()== typeof(Matrix4x4))
            {
                Matrix4x4 v = (Matrix4x4)value;
                t = JObject.FromObject(new
                {
                    m00 = v.m00,
                    m01 = v.m01,
                    m02 = v.m02,
                    m03 = v.m03,

                    m10 = v.m10,
                    m11 = v.m11,
                    m12 = v.m12,
                    m13 = v.m13,

                    m20 = v.m20,
                    m21 = v.m21,
                    m22 = v.m22,
                    m23 = v.m23,

                    m30 = v.m30,
                    m31 = v.m31,
                    m32 = v.m32,
                    m33 = v.m33,
                });
            }
            else if (value.GetType() == typeof(Color))
            {
                Color v = (Color)value;
                t = JObject.FromObject(new
                {
                    r = v.r,
                    g = v.g,
                    b = v.b,
                    a = v.a
                });
            }
            else if (value.GetType() == typeof(Quaternion))
            {
                Quaternion v = (Quaternion)value;
                t = JObject.FromObject(new
                {
                    x = v.x,
                    y = v.y,
                    z = v.z,
                    w = v.w
                });
            }
            else
            {
                throw new NotImplementedException(value.GetType().ToString());
            }
            t.WriteTo(writer);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            // Never called while CanRead returns false.
            throw new NotImplementedException("Unnecessary because CanRead is false. The type will skip the converter.");
        }

        public override bool CanRead
        {
            get { return false; }
        }

        /// <summary>
        /// Matches by exact type equality against the constructor's list.
        /// </summary>
        public override bool CanConvert(Type objectType)
        {
            return _types.Any(t => t == objectType);
        }
    }
}
