/*
 * Audio source settings read from a node's JSON extra, with NodeIndex supplied by the deserializer
 * rather than by the JSON.
 */
using Newtonsoft.Json;

namespace Scope.BundleLoader
{
    public class AudioSourceData : IAudioSourceData
    {
        public const string VOLUME_KEY = "volume";
        public const string CLIP_KEY = "clip";
        public const string LOOP_KEY = "loop";
        public const string IS3D_KEY = "is3D";
        public const string RANGE_KEY = "range";

        public int NodeIndex { get; set; }

        /// <summary>
        /// Builds a new AssetId from ClipId on every access; because equality is by string, these
        /// instances are interchangeable.
        /// </summary>
        public AssetId Clip => new AssetId(ClipId);

        [JsonProperty("clip")]
        public string ClipId { get; set; }

        [JsonProperty("volume")]
        public float Volume { get; set; }

        [JsonProperty("loop")]
        public bool Loop { get; set; }

        [JsonProperty("is3D")]
        public bool Is3D { get; set; }

        [JsonProperty("range")]
        public float Range { get; set; }
    }
}
