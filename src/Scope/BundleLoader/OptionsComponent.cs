/*
 * Reads the "Options" step UI component from JSON into a list of option links, each with text,
 * target step guid, visibility and colours. The converter only deserializes. Shared colours,
 * spacing, padding, visibility and layout are read first, and each option's own colour keys fall
 * back to the shared values. InitializeAsync later resolves each option's guid to a step, fills in
 * its id and marks it interactable, and records a link from the current step.
 */
namespace Scope.BundleLoader
{
    using Newtonsoft.Json;
    using Newtonsoft.Json.Converters;
    using Newtonsoft.Json.Linq;
    using Scope.Core;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.Serialization;
    using System.Threading.Tasks;
    using UnityEngine;

    [JsonConverter(typeof(OptionsComponentConverter))]
    [StepUIComponent("Options")]
    public class OptionsComponent : IOptionsComponent
    {
        public const string COMPONENT_NAME = "Options";
        public const string TEXT_COLOR_KEY = "text color";
        public const string TEXT_ALPHA_KEY = "text alpha";
        public const string BACKGROUND_COLOR_KEY = "background color";
        public const string BACKGROUND_ALPHA_KEY = "background alpha";
        public const string SHADOW_COLOR_KEY = "shadow color";
        public const string SHADOW_ALPHA_KEY = "shadow alpha";
        public const string LAYOUT_KEY = "layout";
        public const string SPACING_KEY = "option spacing";
        public const string TOP_PADDING_KEY = "option top padding";
        public const string VISIBLE_KEY = "visible";

        private class OptionsComponentConverter : JsonConverter
        {
            public override bool CanConvert(Type objectType)
            {
                return objectType == typeof(OptionsComponent);
            }

            /// <summary>
            /// Missing keys take the defaults passed here: spacing and top padding 20, hidden, one
            /// column, white text, gray background and black shadow.
            /// </summary>
            public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
            {
                var component = new OptionsComponent();
                var data = JObject.Load(reader);

                component.Spacing = StepUIComponentHelpers.ParseValue<float>(data, SPACING_KEY, 20.0f);
                component.TopPadding = StepUIComponentHelpers.ParseValue<float>(data, TOP_PADDING_KEY, 20.0f);
                component.Visible = StepUIComponentHelpers.ParseValue<bool>(data, VISIBLE_KEY, false);
                // The layout text is mapped through the EnumMember values, and the enum is stored
                // as its number, so "3 columns" becomes 3.
                component.Layout = (int)StepUIComponentHelpers.ParseValue<ColumnLayout>(data, LAYOUT_KEY, ColumnLayout.OneColumn);

                var textColor = StepUIComponentHelpers.ParseColor(data, TEXT_COLOR_KEY, TEXT_ALPHA_KEY, Color.white);
                var backgroundColor = StepUIComponentHelpers.ParseColor(data, BACKGROUND_COLOR_KEY, BACKGROUND_ALPHA_KEY, Color.gray);
                var shadowColor = StepUIComponentHelpers.ParseColor(data, SHADOW_COLOR_KEY, SHADOW_ALPHA_KEY, Color.black);

                // Option keys are numbered from 1 ("option 1 text"), so array slot i is read from
                // keys with number i + 1.
                var optionCount = GetOptionCount(data);
                component.options = new StepLinkUIData[optionCount];

                for (var i = 0; i < optionCount; ++i)
                {
                    var idx = i + 1;

                    var text = StepUIComponentHelpers.ParseClass<string>(data, $"option {idx} text", string.Empty);
                    var uiData = new StepLinkUIData
                    {
                        TextTemplate = text,
                        StepGuid = StepUIComponentHelpers.ParseGuid(data, $"option {idx} link"),
                        Visible = StepUIComponentHelpers.ParseValue(data, $"option {idx} visible", false),
                        TextColor = StepUIComponentHelpers.ParseColor(data, $"option {idx} {TEXT_COLOR_KEY}", $"option {idx} {TEXT_ALPHA_KEY}", textColor),
                        BackgroundColor = StepUIComponentHelpers.ParseColor(data, $"option {idx} {BACKGROUND_COLOR_KEY}", $"option {idx} {BACKGROUND_ALPHA_KEY}", backgroundColor),
                        ShadowColor = StepUIComponentHelpers.ParseColor(data, $"option {idx} {SHADOW_COLOR_KEY}", $"option {idx} {SHADOW_ALPHA_KEY}", shadowColor)
                    };

                    component.options[i] = uiData;
                }

                return component;
            }

            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
            {
                throw new InvalidOperationException("Step UI components only support deserialization");
            }

            /// <summary>
            /// The count is the largest id that CollectUniqueIds returns, not how many ids there
            /// are. Ids {1, 3} give 3, and an entry is still built for option 2. An empty set
            /// leaves the seed 0, so no options are built.
            /// </summary>
            int GetOptionCount(JObject componentData)
            {
                var uniqueIds = StepUIComponentHelpers.CollectUniqueIds(componentData);

                return uniqueIds.Aggregate(0, (a, b) => Math.Max(a, b));
            }
        }

        [JsonConverter(typeof(StringEnumConverter))]
        enum ColumnLayout
        {
            [EnumMember(Value = "single column")]
            OneColumn = 1,
            [EnumMember(Value = "2 columns")]
            TwoColumns = 2,
            [EnumMember(Value = "3 columns")]
            ThreeColumns = 3,
            [EnumMember(Value = "4 columns")]
            FourColumns = 4,
            [EnumMember(Value = "5 columns")]
            FiveColumns = 5,
        }

        /// <summary>
        /// Filled only by the converter, so GetOptionCount, GetOption and Options rely on the
        /// component having come from JSON.
        /// </summary>
        StepLinkUIData[] options;

        public int GetOptionCount()
        {
            return options.Length;
        }

        public StepLinkUIData GetOption(int index)
        {
            return options[index];
        }

        public IReadOnlyList<StepLinkUIData> Options => options;
        public bool Visible { get; private set; }
        public int Layout { get; private set; }
        public float Spacing { get; private set; }
        public float TopPadding { get; private set; }
        public IUIVariables UIVariables { get; private set; }

        /// <summary>
        /// Options whose StepGuid matches no step keep their parsed state and are not marked
        /// interactable. Each match adds a link from this step to the target step. The work is
        /// synchronous, so a completed task is returned.
        /// </summary>
        public Task InitializeAsync(StepUIComponentDependencies dependencies)
        {
            UIVariables = dependencies.UIVariables;

            for (int i = 0; i < GetOptionCount(); ++i)
            {
                var option = options[i];

                if (dependencies.StepLookup.TryGetScopeFlowStep(option.StepGuid, out var step))
                {
                    option.StepId = step.ID;
                    option.Interactable = true;

                    dependencies.StepLookup.AddStepLink(dependencies.StepID, step.ID);
                }
            }

            return Task.CompletedTask;
        }

        public void CleanUp() { }
    }
}
