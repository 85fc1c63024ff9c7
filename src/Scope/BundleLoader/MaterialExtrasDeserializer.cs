/*
 * Reads a material's glTF extras into a MaterialExtras object and stamps it with the material's
 * index, which the JSON does not supply.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using UnityEngine;

namespace Scope.BundleLoader
{
    public class MaterialExtrasDeserializer : IMaterialExtrasDeserializer
    {
        public IMaterialExtras Deserialize(JToken extraBody, int materialIndex)
        {
            MaterialExtras materialExtras = extraBody.ToObject<MaterialExtras>();
            materialExtras.MaterialIndex = materialIndex;

            return materialExtras;
        }
    }

    public class MaterialExtras : IMaterialExtras
    {
        public const string TYPE_KEY = "type";
        public const string VIDEO_ASSET_KEY = "asset";
        public const string LINE_COLOR_KEY = "lineColor";
        public const string LINE_THICKNESS_KEY = "lineThickness";

        public static class MaterialTypes
        {
            public const string DIFFUSE = "diffuse";
            public const string STANDARD = "standard";
            public const string DIFFUSE_UNLIT = "diffuseUnlit";
            public const string VIDEO = "video";
            public const string DEPTH_MASK = "depthMask";
            public const string LINE = "line";
        }

        /// <summary>
        /// Shared instance used when a material has no extras; its type selects the standard
        /// mapping.
        /// </summary>
        public static readonly MaterialExtras DEFAULT = new MaterialExtras { Type = MaterialTypes.STANDARD };

        /// <summary>
        /// Json.NET builds the object through this constructor and overwrites only present keys. So
        /// a missing lineColor stays black, while a missing lineThickness stays 0.
        /// </summary>
        public MaterialExtras()
        {
            LineColor = Color.black;
        }

        /// <summary>
        /// Without opt-in serialization this public property could also be read from JSON, but the
        /// deserializer overwrites it after conversion.
        /// </summary>
        public int MaterialIndex { get; set; }

        /// <summary>
        /// Builds a new AssetId from VideoId on every read.
        /// </summary>
        public AssetId VideoAsset => new AssetId(VideoId);

        [JsonProperty(TYPE_KEY)]
        public string Type { get; set; }

        [JsonProperty(VIDEO_ASSET_KEY)]
        public string VideoId { get; set; }

        [JsonProperty(LINE_COLOR_KEY), JsonConverter(typeof(ArrayToColorConverter))]
        public Color LineColor { get; set; }

        [JsonProperty(LINE_THICKNESS_KEY)]
        public float LineThickness { get; set; }
    }
}
