/*
 * Reads a node's visibility extension JSON into settings and stamps the node index, which the JSON
 * does not carry.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Scope.BundleLoader
{
    public class NodeVisibilitySettingsDeserializer : INodeVisibilityDeserializer
    {
        public INodeVisibility Deserialize(JToken extensionBody, int nodeIndex)
        {
            NodeVisibilitySettings visibilitySettings = extensionBody.ToObject<NodeVisibilitySettings>();
            visibilitySettings.NodeIndex = nodeIndex;
            return visibilitySettings;
        }
    }

    public class NodeVisibilitySettings : INodeVisibility
    {
        public const string DEVICE_KEY = "device";
        public const string STANDALONE_KEY = "standalone";
        public const string OVERRIDE_KEY = "overrideParent";

        public const string DEVICE_MATERIAL_KEY = "customDeviceMaterial";
        public const string STANDALONE_MATERIAL_KEY = "customStandaloneMaterial";

        /// <summary>
        /// Set by the deserializer after conversion; any JSON value under this property's own name
        /// is overwritten.
        /// </summary>
        public int NodeIndex { get; set; }

        /// <summary>
        /// Left null when absent, and the applicator then throws NotImplementedException for it.
        /// </summary>
        [JsonProperty(DEVICE_KEY)]
        public string DeviceVisibility { get; set; }

        [JsonProperty(STANDALONE_KEY)]
        public string StandaloneVisibility { get; set; }

        /// <summary>
        /// Absent means false.
        /// </summary>
        [JsonProperty(OVERRIDE_KEY)]
        public bool OverrideParentVisibility { get; set; }

        /// <summary>
        /// Null when the key is absent, meaning no custom material is loaded for that side.
        /// </summary>
        [JsonProperty(DEVICE_MATERIAL_KEY)]
        public int? DeviceMaterial { get; set; }

        [JsonProperty(STANDALONE_MATERIAL_KEY)]
        public int? StandaloneMaterial { get; set; }
    }
}
