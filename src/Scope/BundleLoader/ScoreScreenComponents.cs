using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Scope.BundleLoader
{
    /// <summary>
    /// Component that allows end users to customize the step results screen colors. Each entry in the
    /// dictionary has expected keys and values.
    /// </summary>
    /// <remarks>
    /// color keys should have color values, these are parsed by <see cref="StepUIComponentHelpers.ParseColor(Newtonsoft.Json.Linq.JObject, string, UnityEngine.Color)"/>
    /// and <see cref="StepUIComponentHelpers.ParseColor(Newtonsoft.Json.Linq.JObject, string, string, UnityEngine.Color)"/>
    /// </remarks>
    [JsonConverter(typeof(ScoreScreenComponentConverter))]
    [StepUIComponent(COMPONENT_NAME)]
    public class ScoreScreenComponent : IStepUIComponent
    {
        /// <summary>
        /// Read-only converter. Every key is optional, and a missing key falls back to the default
        /// colour passed to ParseColor.
        /// </summary>
        private class ScoreScreenComponentConverter : JsonConverter
        {
            public override bool CanConvert(System.Type objectType)
            {
                return objectType == typeof(ScoreScreenComponent);
            }

            public override object ReadJson(JsonReader reader, System.Type objectType, object existingValue,
                JsonSerializer serializer)
            {
                var output = new ScoreScreenComponent();

                JObject jObj = JObject.Load(reader);
                // The background colour has no alpha key, so it uses the two-argument ParseColor
                // overload.
                output.BackgroundColor = StepUIComponentHelpers.ParseColor(jObj, BACKGROUND_COLOR_KEY, new Color(62f / 255, 62f / 255, 62f / 255));
                // Text colours read colour and alpha from separate keys, so the alpha can be set
                // independently of the colour value.
                output.MainTextColor = StepUIComponentHelpers.ParseColor(jObj, MAIN_TEXT_COLOR_KEY, MAIN_TEXT_ALPHA_KEY, Color.white);
                output.SecondaryTextColor = StepUIComponentHelpers.ParseColor(jObj, SECONDARY_TEXT_COLOR_KEY, SECONDARY_TEXT_ALPHA_KEY, new Color32(165, 165, 165, 255));

                return output;
            }

            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
            {
                // Serializing these components always throws. Only reading from JSON is supported.
                throw new System.InvalidOperationException("Step UI components only support deserialization");
            }
        }

        /// <summary>
        /// This name, through the StepUIComponent attribute, is what ties the JSON entry to this
        /// component type.
        /// </summary>
        public const string COMPONENT_NAME = "Score Number";
        
        // Customizable plugin colors, color values must be convertible to Unity Color via StepUIComponentHelpers
        public const string BACKGROUND_COLOR_KEY = "background color";
        public const string MAIN_TEXT_COLOR_KEY = "main text color";
        public const string MAIN_TEXT_ALPHA_KEY = "main text alpha";
        public const string SECONDARY_TEXT_COLOR_KEY = "secondary text color";
        public const string SECONDARY_TEXT_ALPHA_KEY = "secondary text alpha";

        public Color BackgroundColor { get; set; }
        public Color MainTextColor { get; set; }
        public Color SecondaryTextColor { get; set; }

        /// <summary>
        /// Nothing to release. The component only holds colour values.
        /// </summary>
        public void CleanUp()
        {
        }
    }

    /// <summary>
    /// Component that allows end users to customize the step results screen continue button colors. Each entry in the
    /// dictionary has expected keys and values.
    /// </summary>
    /// <remarks>
    /// color keys should have color values, these are parsed by <see cref="StepUIComponentHelpers.ParseColor(Newtonsoft.Json.Linq.JObject, string, UnityEngine.Color)"/>
    /// and <see cref="StepUIComponentHelpers.ParseColor(Newtonsoft.Json.Linq.JObject, string, string, UnityEngine.Color)"/>
    /// </remarks>
    [JsonConverter(typeof(ScoreScreenContinueButtonComponentConverter))]
    [StepUIComponent(COMPONENT_NAME)]
    public class ScoreScreenContinueButtonComponent : IStepUIComponent
    {
        private class ScoreScreenContinueButtonComponentConverter : JsonConverter
        {
            public override bool CanConvert(System.Type objectType)
            {
                return objectType == typeof(ScoreScreenContinueButtonComponent);
            }

            public override object ReadJson(JsonReader reader, System.Type objectType, object existingValue,
                JsonSerializer serializer)
            {
                var output = new ScoreScreenContinueButtonComponent();

                JObject jObj = JObject.Load(reader);

                output.TextColor = StepUIComponentHelpers.ParseColor(jObj, TEXT_COLOR_KEY, TEXT_ALPHA_KEY, Color.white);
                // The defaults here differ from the try-again button, but the JSON keys are
                // identical. Only COMPONENT_NAME tells the two apart.
                output.BackgroundColor = StepUIComponentHelpers.ParseColor(jObj, BACKGROUND_COLOR_KEY, BACKGROUND_ALPHA_KEY, new Color32(223, 163, 48, 255));

                return output;
            }

            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
            {
                throw new System.InvalidOperationException("Step UI components only support deserialization");
            }
        }
        
        /// <summary>
        /// Shares its key strings with ScoreScreenTryAgainButtonComponent. Changing a key in one
        /// does not change the other.
        /// </summary>
        public const string COMPONENT_NAME = "Continue Button";
        
        // Customizable plugin colors, color values must be convertible to Unity Color via StepUIComponentHelpers
        public const string TEXT_COLOR_KEY = "button text color";
        public const string TEXT_ALPHA_KEY = "button text alpha";
        public const string BACKGROUND_COLOR_KEY = "button background color";
        public const string BACKGROUND_ALPHA_KEY = "button background alpha";

        public Color TextColor { get; set; }
        public Color BackgroundColor { get; set; }

        public void CleanUp()
        {
        }
    }

    /// <summary>
    /// Component that allows end users to customize the step results screen try again button colors. Each entry in the
    /// dictionary has expected keys and values.
    /// </summary>
    /// <remarks>
    /// color keys should have color values, these are parsed by <see cref="StepUIComponentHelpers.ParseColor(Newtonsoft.Json.Linq.JObject, string, UnityEngine.Color)"/>
    /// and <see cref="StepUIComponentHelpers.ParseColor(Newtonsoft.Json.Linq.JObject, string, string, UnityEngine.Color)"/>
    /// </remarks>
    [JsonConverter(typeof(ScoreScreenTryAgainButtonComponentConverter))]
    [StepUIComponent(COMPONENT_NAME)]
    public class ScoreScreenTryAgainButtonComponent : IStepUIComponent
    {
        private class ScoreScreenTryAgainButtonComponentConverter : JsonConverter
        {
            public override bool CanConvert(System.Type objectType)
            {
                return objectType == typeof(ScoreScreenTryAgainButtonComponent);
            }

            public override object ReadJson(JsonReader reader, System.Type objectType, object existingValue,
                JsonSerializer serializer)
            {
                var output = new ScoreScreenTryAgainButtonComponent();

                JObject jObj = JObject.Load(reader);

                output.TextColor = StepUIComponentHelpers.ParseColor(jObj, TEXT_COLOR_KEY, TEXT_ALPHA_KEY, Color.white);
                output.BackgroundColor = StepUIComponentHelpers.ParseColor(jObj, BACKGROUND_COLOR_KEY, BACKGROUND_ALPHA_KEY, new Color32(107, 141, 157, 255));

                return output;
            }

            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
            {
                throw new System.InvalidOperationException("Step UI components only support deserialization");
            }
        }

        public const string COMPONENT_NAME = "Try Again Button";
        
        // Customizable plugin colors, color values must be convertible to Unity Color via StepUIComponentHelpers
        public const string TEXT_COLOR_KEY = "button text color";
        public const string TEXT_ALPHA_KEY = "button text alpha";
        public const string BACKGROUND_COLOR_KEY = "button background color";
        public const string BACKGROUND_ALPHA_KEY = "button background alpha";

        public Color TextColor { get; set; }
        public Color BackgroundColor { get; set; }

        public void CleanUp()
        {
        }
    }
}
