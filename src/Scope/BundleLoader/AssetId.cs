/*
 * Wraps a string asset identifier with value equality and reads it from JSON through a private
 * converter; serializing it back to JSON throws.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Scope.BundleLoader
{
    [JsonConverter(typeof(AssetIdConverter))]
    public class AssetId : IEquatable<AssetId>
    {
        private readonly string id;
        
        public override string ToString()
        {
            return id;
        }

        public bool Valid => !id.IsNullOrEmpty();

        public bool Equals(AssetId other)
        {
            // Equality compares the wrapped strings, so two instances built from the same id are
            // equal and hash alike; a null id hashes to 0.
            return other?.ToString() == ToString();
        }

        public override int GetHashCode()
        {
            return id?.GetHashCode() ?? 0;
        }

        public AssetId(string id)
        {
            this.id = id;
        }

        private class AssetIdConverter : JsonConverter
        {
            public override bool CanConvert(Type objectType)
            {
                return objectType == typeof(AssetId);
            }

            public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
            {
                // Any token is converted to a string, so a JSON null token becomes an AssetId
                // whose id is null.
                var token = JToken.Load(reader);
                var value = token.ToObject<string>();
                return new AssetId(value);
            }

            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
            {
                throw new InvalidOperationException("Scope.BundleLoader only supports deserialization");
            }
        }
    }
}
