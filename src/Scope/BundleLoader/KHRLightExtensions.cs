/*
 * Declares the JSON-bound shapes for IoT settings and the KHR_lights_punctual extension. Every
 * class uses opt-in serialization, so only members marked with JsonProperty are read; NodeIndex,
 * Color and Spot are set or computed in code instead. Property initializers supply the defaults
 * for keys a light leaves out, since Json.NET only overwrites keys that are present.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Collections.Generic;
using System.Runtime.Serialization;
using UnityEngine;

namespace Scope.BundleLoader
{
    [JsonObject(MemberSerialization.OptIn)]
    public class IoTData : IIoTData
    {
        public const string SERVER_ADDRESS_KEY = "serverAddress";
        public const string SUBSCRIPTION_KEYS_KEY = "subscriptionKeys";

        [JsonProperty(SERVER_ADDRESS_KEY)]
        public string ServerAddress { get; set; }

        [JsonProperty(SUBSCRIPTION_KEYS_KEY)]
        public List<string> SubscriptionKeys { get; set; }
    }

    [JsonObject(MemberSerialization.OptIn)]
    public class KHRLightReference : IKHRLightReference
    {
        public const string LIGHT_KEY = "light";

        [JsonProperty(LIGHT_KEY)]
        public int LightIndex { get; set; }

        /// <summary>
        /// Not read from the JSON; the deserializer sets it from the index of the node that carried
        /// the extension.
        /// </summary>
        public int NodeIndex { get; set; }
    }

    [JsonObject(MemberSerialization.OptIn)]
    public class KHRLight : IKHRLight
    {
        public const string NAME_KEY = "name";
        public const string COLOR_KEY = "color";
        public const string INTENSITY_KEY = "intensity";
        public const string TYPE_KEY = "type";
        public const string RANGE_KEY = "range";
        public const string SPOTLIGHT_PROPERTIES_KEY = "spot";

        #region KHR_lights properties

        [JsonProperty(NAME_KEY)]
        public string Name { get; set; } = "";

        /// <summary>
        /// A missing color stays white; Color reads entries 0 to 2, so any fourth entry is ignored.
        /// </summary>
        [JsonProperty(COLOR_KEY)]
        public float[] RGBColor { get; set; } = new float[] { 1f, 1f, 1f };

        public Color Color => new Color(RGBColor[0], RGBColor[1], RGBColor[2]);

        [JsonProperty(INTENSITY_KEY)]
        public float Intensity { get; set; } = 1f;

        /// <summary>
        /// Required.Always makes deserialization throw when "type" is missing. The enum converter
        /// maps the lowercase strings through the EnumMember values, so an unrecognised string also
        /// throws.
        /// </summary>
        [JsonProperty(TYPE_KEY, Required = Required.Always), JsonConverter(typeof(StringEnumConverter))]
        public LightType Type { get; set; }

        public enum LightType
        {
            [EnumMember(Value = "directional")]
            Directional, // Value in string format within gltf file
            [EnumMember(Value = "point")]
            Point,
            [EnumMember(Value = "spot")]
            Spot
        }

        /// <summary>
        /// Absent means unlimited in glTF; the largest float stands in for it. The value is copied
        /// straight to the Unity light's range.
        /// </summary>
        [JsonProperty(RANGE_KEY)]
        public float Range { get; set; } = float.MaxValue;

        /// <summary>
        /// Stays null when the light has no "spot" object.
        /// </summary>
        [JsonProperty(SPOTLIGHT_PROPERTIES_KEY)]
        public SpotLightProperties SpotProperties { get; set; }

        public IKHRSpotLightProperties Spot => SpotProperties;

        [JsonObject(MemberSerialization.OptIn)]
        public class SpotLightProperties : IKHRSpotLightProperties
        {
            public const string INNER_CONE_ANGLE_KEY = "innerConeAngle";
            public const string OUTER_CONE_ANGLE_KEY = "outerConeAngle";

            [JsonProperty(INNER_CONE_ANGLE_KEY)]
            public float InnerConeAngle { get; set; }

            [JsonProperty(OUTER_CONE_ANGLE_KEY)]
            public float OuterConeAngle { get; set; } = 0.7853982f;
        }

        #endregion
    }
}
