using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Scope.Core;
using System;
using System.Threading.Tasks;
using UnityEngine;

namespace Scope.BundleLoader
{
    /// <summary>
    /// Reads a styled, titled step panel from JSON; the converter below is the only way to build
    /// one, since every property has a private setter.
    /// </summary>
    [JsonConverter(typeof(ContainerComponentConverter))]
    [StepUIComponent(COMPONENT_NAME)]
    public class ContainerComponent : IContainerComponent
    {
        /// <summary>
        /// Name of the component in the JSON.
        /// </summary>
        public const string COMPONENT_NAME = "Container";

        /// <summary>
        /// Key of the title within the component object.
        /// </summary>
        public const string TITLE_KEY = "title";

        /// <summary>
        /// Key of the title color within the component object.
        /// </summary>
        public const string TITLE_COLOR_KEY = "title color";

        /// <summary>
        /// Key of the title alpha within the component object.
        /// </summary>
        public const string TITLE_ALPHA_KEY = "title alpha";

        /// <summary>
        /// Key of the shadow color within the component object.
        /// </summary>
        public const string SHADOW_COLOR_KEY = "shadow color";

        /// <summary>
        /// Key of the shadow alpha within the component object.
        /// </summary>
        public const string SHADOW_ALPHA_KEY = "shadow alpha";

        /// <summary>
        /// Key of the background color within the component object.
        /// </summary>
        public const string BACKGROUND_COLOR_KEY = "background color";

        /// <summary>
        /// Key of the background alpha within the component object.
        /// </summary>
        public const string BACKGROUND_ALPHA_KEY = "background alpha";

        /// <summary>
        /// Key of the title alignment within the component object; when absent the title is
        /// centred.
        /// </summary>
        public const string TITLE_ALIGNMENT_KEY = "title alignment";

        /// <summary>
        /// Key of the visibility flag within the component object; when absent the panel starts
        /// hidden.
        /// </summary>
        public const string VISIBLE_KEY = "visible";

        /// <summary>
        /// Raw title read from JSON, held unchanged; an absent title gives an empty string, never
        /// null.
        /// </summary>
        public string TitleTemplate { get; private set; }

        public Color TitleColor { get; private set; }

        public Color ShadowColor { get; private set; }

        public Color BackgroundColor { get; private set; }

        public AlignmentType TitleAlignment { get; private set; }

        public bool Visible { get; private set; }

        public IUIVariables UIVariables { get; private set; }

        /// <summary>
        /// Keeps the shared UI variables and finishes at once; nothing here waits on other work.
        /// </summary>
        public Task InitializeAsync(StepUIComponentDependencies dependencies)
        {
            UIVariables = dependencies.UIVariables;

            return Task.CompletedTask;
        }

        public void CleanUp()
        {
        }

        /// <summary>
        /// Missing keys fall back to defaults: white title, gray background, black shadow, centred
        /// title, hidden panel.
        /// </summary>
        private class ContainerComponentConverter : JsonConverter
        {
            public override bool CanConvert(Type objectType)
            {
                return objectType == typeof(ContainerComponent);
            }

            public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
            {
                JObject json = JObject.Load(reader);

                // The title is read with the empty string as its default, so a missing title gives
                // an empty template.
                string title = StepUIComponentHelpers.ParseClass(json, TITLE_KEY, "");

                return new ContainerComponent
                {
                    TitleTemplate = title,
                    TitleColor = StepUIComponentHelpers.ParseColor(json, TITLE_COLOR_KEY, TITLE_ALPHA_KEY, Color.white),
                    BackgroundColor = StepUIComponentHelpers.ParseColor(json, BACKGROUND_COLOR_KEY, BACKGROUND_ALPHA_KEY, Color.gray),
                    ShadowColor = StepUIComponentHelpers.ParseColor(json, SHADOW_COLOR_KEY, SHADOW_ALPHA_KEY, Color.black),
                    TitleAlignment = StepUIComponentHelpers.ParseValue(json, TITLE_ALIGNMENT_KEY, AlignmentType.Middle),
                    Visible = StepUIComponentHelpers.ParseValue(json, VISIBLE_KEY, false),
                };
            }

            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
            {
                // Writing is refused on purpose; this type is only ever read from step content.
                throw new InvalidOperationException("Step UI components only support deserialization");
            }
        }

    }
}
