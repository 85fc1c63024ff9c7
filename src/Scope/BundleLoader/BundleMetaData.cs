using Newtonsoft.Json;
using Scope.Core;
using System;

namespace Scope.BundleLoader
{
    //These are type safe json converters used during the deserialization of
    //the scope meta file that we expect to find in a .bundle file
    public class VersionJsonConverter : JsonConverter
    {
        /// <summary>
        /// Reads version strings such as "1.6.12" into a Version; a non-string token fails the
        /// cast.
        /// </summary>
        public override bool CanConvert(Type objectType) => objectType == typeof(Version);

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer) =>
            new Version((string) reader.Value);

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer) =>
            writer.WriteValue(value.ToString());
    }
    public class ExtensionVersionJsonConverter : JsonConverter
    {
        /// <summary>
        /// Takes the extension version as a string and stores only an integer major version.
        /// </summary>
        public override bool CanConvert(Type objectType) => objectType == typeof(int);

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            var value = (string)reader.Value;
            // "3" gives 3 and "3.1.0" gives 3; a string that is neither throws from the Version
            // constructor.
            return int.TryParse(value, out int intVal) 
                    // Might be in the form "1" vs "1.0.0"
                    ? intVal
                    // Or it might be an actual semver type
                    : new Version(value).Major;
        } 

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer) =>
            writer.WriteValue(value.ToString());
    }

    public class Iso8601Converter : Newtonsoft.Json.Converters.IsoDateTimeConverter
    {
        public Iso8601Converter()
        {
            // Dates are read and written with the shared ISO 8601 format.
            DateTimeFormat = DateTimeFormats.ISO8601;
        }
    }

    /// <summary>
    /// Responsible for the reading of the Scope Authoring Platform's scope.meta file that
    /// is present in .bundle scope file archives.
    /// </summary>
    public class BundleMetaData
    {
        /// <summary>
        /// The name of the Authoring Platform scenario source.
        /// </summary>
        [JsonProperty(PropertyName = "scenario_name")]
        public string ScenarioName { get; set; }
        /// <summary>
        /// The semver of the Authoring Platform extension use to export this .bundle file.
        /// </summary>
        [JsonProperty(PropertyName = "authoring_platform_version")]
        [JsonConverter(typeof(VersionJsonConverter))]
        public Version AuthoringPlatformVersion { get; set; }
        /// <summary>
        /// Whether the experience was authored to be single-user or collaborative.
        /// </summary>
        [JsonProperty(PropertyName = "session_type")]
        public SessionTypes SessionType { get; set; }
        /// <summary>
        /// Semantic versioning of Scope Extension data format.
        /// The Unity <see cref="Scope.BundleLoader"/> uses this almost exlusively for backwards
        /// compatability support of .bundle files published from even the very first version
        /// of the Authoring Platform.
        /// </summary>
        [JsonProperty(PropertyName = "scope_extension_version")]
        [JsonConverter(typeof(ExtensionVersionJsonConverter))]
        public int ExtensionDataVersion { get; set; } = 1;

        /// <summary>
        /// When the bundle was published.
        /// </summary>
        [JsonProperty(PropertyName = "published_at")]
        [JsonConverter(typeof(Iso8601Converter))]
        public DateTime PublishedAt { get; set; }

        /// <summary>
        /// Serialises through the same property names and converters used for reading.
        /// </summary>
        public Newtonsoft.Json.Linq.JObject ToJson() => Newtonsoft.Json.Linq.JObject.FromObject(this);
    }
}
