/*
 * Holds seven step-link headers read from one flat JSON object. The nested converter is the only
 * code here that fills them. It reads shared defaults for spacing, anchor, alignment, visibility
 * and three colors. It then reads per-header keys numbered 1 to 7 for text, link, visibility, and
 * colors that override the shared defaults. InitializeAsync must run after deserialization: it
 * stores the UI services and resolves each header's step GUID. Headers whose target step exists
 * are made interactable and are linked to this component's step. Writing the component back to
 * JSON is refused.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Scope.Core;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Scope.BundleLoader
{
    [JsonConverter(typeof(HeadersComponentConverter))]
    [StepUIComponent(COMPONENT_NAME)]
    public class HeadersComponent : IHeadersComponent
    {
        /// <summary>
        /// Sets both the size of the headers array and how many numbered key groups the converter
        /// reads.
        /// </summary>
        public const int HEADERS_COUNT = 7;
        public const string COMPONENT_NAME = "Headers";
        /// <summary>
        /// These key names are used as-is for the shared defaults. For a single header they get a
        /// "header N " prefix, for example "header 3 text color".
        /// </summary>
        public const string TEXT_COLOR_KEY = "text color";
        public const string TEXT_ALPHA_KEY = "text alpha";
        public const string BACKGROUND_COLOR_KEY = "background color";
        public const string BACKGROUND_ALPHA_KEY = "background alpha";
        public const string SHADOW_COLOR_KEY = "shadow color";
        public const string SHADOW_ALPHA_KEY = "shadow alpha";
        public const string ANCHOR_KEY = "anchor";
        public const string ALIGNMENT_KEY = "alignment";
        public const string HEADER_SPACING_KEY = "header spacing";
        public const string VISIBLE_KEY = "visible";
        
        public int GetHeaderCount()
        {
            return HEADERS_COUNT;
        }

        /// <summary>
        /// Only the array bounds are checked, so an index outside 0 to 6 throws
        /// IndexOutOfRangeException. Entries stay null unless the converter created this instance.
        /// </summary>
        public StepLinkUIData GetHeader(int index)
        {
            return headers[index];
        }

        public bool Visible { get; private set; }
        public AnchorType Anchor { get; private set; }
        public AlignmentType Alignment { get; private set; }
        public float HeaderSpacing { get; private set; }

        public IReadOnlyList<StepLinkUIData> Headers => headers;

        public IScreenSizeService ScreenSizeService { get; private set; }
        public IUIVariables UIVariables { get; private set; }

        public System.Threading.Tasks.Task InitializeAsync(StepUIComponentDependencies dependencies)
        {
            UIVariables = dependencies.UIVariables;
            ScreenSizeService = dependencies.ScreenSizeService;
            
            for (int i = 0; i < GetHeaderCount(); ++i)
            {
                StepLinkUIData header = headers[i];

                // A header whose GUID does not resolve is left exactly as the converter parsed it.
                if (dependencies.StepLookup.TryGetScopeFlowStep(header.StepGuid, out IStep target))
                {
                    header.StepId = target.ID;
                    
                    header.Interactable = true;

                    // Adds one link for each resolved header, so two headers pointing at the same
                    // step call this twice.
                    dependencies.StepLookup.AddStepLink(dependencies.StepID, target.ID);
                }
            }
            
            // All the work above is synchronous, so a task that has already completed is returned.
            return System.Threading.Tasks.Task.CompletedTask;
        }

        public void CleanUp()
        {
        }

        private class HeadersComponentConverter : JsonConverter
        {
            public override bool CanConvert(Type objectType)
            {
                return objectType == typeof(HeadersComponent);
            }

            public override object ReadJson(JsonReader reader, Type objectType, 
                                            object existingValue, JsonSerializer serializer)
            {
                var result = new HeadersComponent();
                var jsonObject = JObject.Load(reader);
                // The last argument of each helper call is the fallback. Here the fallbacks are
                // zero spacing, a centered anchor, middle alignment and hidden.
                result.HeaderSpacing = StepUIComponentHelpers.ParseValue(jsonObject, HEADER_SPACING_KEY, 0f);
                result.Anchor = StepUIComponentHelpers.ParseValue(jsonObject, ANCHOR_KEY, AnchorType.Center);
                result.Alignment = StepUIComponentHelpers.ParseValue(jsonObject, ALIGNMENT_KEY, AlignmentType.Middle);
                result.Visible = StepUIComponentHelpers.ParseValue(jsonObject, VISIBLE_KEY, false);

                // These three colors are not stored on the component. They serve only as fallbacks
                // for each header's own colors below.
                Color defaultTextColor = StepUIComponentHelpers.ParseColor(jsonObject, 
                    TEXT_COLOR_KEY, TEXT_ALPHA_KEY, Color.white);

                Color defaultBackgroundColor = StepUIComponentHelpers.ParseColor(jsonObject, 
                    BACKGROUND_COLOR_KEY, BACKGROUND_ALPHA_KEY, Color.gray);

                Color defaultShadowColor = StepUIComponentHelpers.ParseColor(jsonObject, 
                    SHADOW_COLOR_KEY, SHADOW_ALPHA_KEY, Color.black);

                for (int header = 0; header < HEADERS_COUNT; ++header)
                {
                    // JSON keys number headers from 1, so array slot 0 reads keys such as "header
                    // 1 text" and "header 1 link".
                    int humanFriendlyIndex = header + 1;

                    string text = StepUIComponentHelpers.ParseClass(jsonObject,
                        $"header {humanFriendlyIndex} text", string.Empty);

                    // Create the header objects
                    result.headers[header] = new StepLinkUIData()
                    {
                        TextTemplate = text,
                        StepGuid = StepUIComponentHelpers.ParseGuid(jsonObject,
                                        $"header {humanFriendlyIndex} link"),

                        Visible = StepUIComponentHelpers.ParseValue(jsonObject,
                                    $"header {humanFriendlyIndex} visible", false),

                        TextColor = StepUIComponentHelpers.ParseColor(jsonObject,
                                    $"header {humanFriendlyIndex} {TEXT_COLOR_KEY}",
                                    $"header {humanFriendlyIndex} {TEXT_ALPHA_KEY}", defaultTextColor),

                        BackgroundColor = StepUIComponentHelpers.ParseColor(jsonObject,
                                    $"header {humanFriendlyIndex} {BACKGROUND_COLOR_KEY}",
                                    $"header {humanFriendlyIndex} {BACKGROUND_ALPHA_KEY}", defaultBackgroundColor),

                        ShadowColor = StepUIComponentHelpers.ParseColor(jsonObject,
                                    $"header {humanFriendlyIndex} {SHADOW_COLOR_KEY}",
                                    $"header {humanFriendlyIndex} {SHADOW_ALPHA_KEY}", defaultShadowColor)
                    };
                }

                return result;
            }

            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
            {
                throw new InvalidOperationException("Step UI components only support deserialization");
            }
        }

        /// <summary>
        /// Filled only by the converter. InitializeAsync reads every slot, so it needs all seven
        /// entries to be set.
        /// </summary>
        private readonly StepLinkUIData[] headers = new StepLinkUIData[HEADERS_COUNT];
    }
}
