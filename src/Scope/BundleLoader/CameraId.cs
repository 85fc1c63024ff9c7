/*
 * Wraps an integer camera index and reads it from JSON through a private converter that only
 * deserializes. Equality compares the wrapped integers.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;

namespace Scope.BundleLoader
{
    /// <summary>
    /// Serialized ID for a camera.
    /// </summary>
    [JsonConverter(typeof(CameraIdConverter))]
    public class CameraId : IEquatable<CameraId>
    {
        public int Id { get; }

        public CameraId(int id)
        {
            Id = id;
        }

        public bool Equals(CameraId other)
        {
            // A null other gives false, because a null int? never equals an int.
            return other?.Id == this.Id;
        }

        private class CameraIdConverter : JsonConverter
        {
            public override bool CanConvert(Type objectType)
            {
                return objectType == typeof(CameraId);
            }

            public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
            {
                var jToken = JToken.Load(reader);

                // A token whose text is empty yields null instead of a CameraId; any other token
                // must convert to int?.
                int? id = !string.IsNullOrEmpty(jToken.ToString()) ? jToken.ToObject<int?>() : null;

                return id != null ? new CameraId((int)id) : null;
            }

            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
            {
                throw new InvalidOperationException("Scope.BundleLoader only supports deserialization");
            }
        }
    }
}
