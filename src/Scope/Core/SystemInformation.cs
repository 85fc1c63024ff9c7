/*
 * Holds an immutable record of a device's operating system, model and unique identifier.
 * Json.NET's opt-in mode writes only the three attributed properties, under snake_case keys.
 */
using Newtonsoft.Json;

namespace Scope.Core {
    [JsonObject(MemberSerialization.OptIn)]
    public struct SystemInformation {
        [JsonProperty("operating_system")]
        public string OperatingSystem { get; }

        [JsonProperty("model")]
        public string Model { get; }

        [JsonProperty("unique_identifier")]
        public string UniqueIdentifier { get; }

        public SystemInformation(string OperatingSystem, string Model, string UniqueIdentifier) {
            this.OperatingSystem = OperatingSystem;
            this.Model = Model;
            this.UniqueIdentifier = UniqueIdentifier;
        }
    }
}
