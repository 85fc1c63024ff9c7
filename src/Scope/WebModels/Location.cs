/*
 * Holds an immutable latitude/longitude pair in single precision. Opt-in Json.NET serialization
 * writes only these two properties, under lowercase keys.
 */
using Newtonsoft.Json;
using UnityEngine;

namespace Scope.WebModels {
    [JsonObject(MemberSerialization.OptIn)]
    public struct Location {
        [JsonProperty("latitude")]
        public float Latitude { get; }

        [JsonProperty("longitude")]
        public float Longitude { get; }

        public Location(float Latitude, float Longitude) {
            this.Latitude = Latitude;
            this.Longitude = Longitude;
        }
    }
}
