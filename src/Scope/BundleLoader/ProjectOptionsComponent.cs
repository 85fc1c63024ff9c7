/*
 * Reads the "ProjectOptions" step UI component from JSON: title and subtitle templates, their
 * colours, a background colour, an anchor, visibility, and asset ids for a company logo and a
 * scenario icon. The converter only deserializes and builds the component with every value at
 * once. InitializeAsync must run afterwards to store the UI variables and load sprites for any
 * logo ids that are present.
 */
namespace Scope.BundleLoader
{
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;
    using Scope.Core;
    using System;
    using System.Threading.Tasks;
    using UnityEngine;

    [JsonConverter(typeof(ProjectOptionsComponentConverter))]
    [StepUIComponent("ProjectOptions")]
    public class ProjectOptionsComponent : IProjectOptionsComponent
    {
        public const string COMPONENT_NAME = "ProjectOptions";
        public const string COMPANY_LOGO_KEY = "company logo";
        public const string PROJECT_ICON_KEY = "scenario logo";
        public const string TITLE_KEY = "title";
        public const string TITLE_COLOR_KEY = "title color";
        public const string TITLE_ALPHA_KEY = "title alpha";
        public const string SUBTITLE_KEY = "subtitle";
        public const string SUBTITLE_COLOR_KEY = "subtitle color";
        public const string SUBTITLE_ALPHA_KEY = "subtitle alpha";
        public const string BACKGROUND_COLOR_KEY = "background color";
        public const string BACKGROUND_ALPHA_KEY = "background alpha";
        public const string ANCHOR_KEY = "anchor";
        public const string VISIBLE_KEY = "visible";

        private class ProjectOptionsComponentConverter : JsonConverter
        {
            public override bool CanConvert(Type objectType)
            {
                return objectType == typeof(ProjectOptionsComponent);
            }

            /// <summary>
            /// Absent keys take defaults: empty title and subtitle, white text, gray background,
            /// centre anchor, hidden, and null logo ids.
            /// </summary>
            public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
            {
                var data = JObject.Load(reader);

                var title = StepUIComponentHelpers.ParseClass(data, TITLE_KEY, "");
                var subtitle = StepUIComponentHelpers.ParseClass(data, SUBTITLE_KEY, "");
                var titleColor = StepUIComponentHelpers.ParseColor(data, TITLE_COLOR_KEY, TITLE_ALPHA_KEY, Color.white);
                var subtitleColor = StepUIComponentHelpers.ParseColor(data, SUBTITLE_COLOR_KEY, SUBTITLE_ALPHA_KEY, Color.white);
                var backgroundColor = StepUIComponentHelpers.ParseColor(data, BACKGROUND_COLOR_KEY, BACKGROUND_ALPHA_KEY, Color.gray);
                var anchor = StepUIComponentHelpers.ParseValue(data, ANCHOR_KEY, AnchorType.Center);
				// A null id here means no image, and InitializeAsync relies on that to skip
				// loading.
				var companyLogoId = StepUIComponentHelpers.ParseClass<AssetId>(data, COMPANY_LOGO_KEY, null);
				var projectIconId = StepUIComponentHelpers.ParseClass<AssetId>(data, PROJECT_ICON_KEY, null);
				var visible = StepUIComponentHelpers.ParseValue<bool>(data, VISIBLE_KEY, false);

				return new ProjectOptionsComponent
				{
					TitleTemplate = title,
					SubtitleTemplate = subtitle,
					TitleColor = titleColor,
					SubtitleColor = subtitleColor,
					BackgroundColor = backgroundColor,
					Anchor = anchor,
					CompanyLogoId = companyLogoId,
					ProjectIconId = projectIconId,
					Visible = visible
				};
            }

            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
            {
                throw new InvalidOperationException("Step UI components only support deserialization");
            }
        }

        public string TitleTemplate { get; private set; }
        public string SubtitleTemplate { get; private set; }
        public Color TitleColor { get; private set; }
        public Color SubtitleColor { get; private set; }
        public Color BackgroundColor { get; private set; }
        public AnchorType Anchor { get; private set; }
        public AssetId CompanyLogoId { get; private set; }
        public Sprite CompanyLogo { get; private set; }
        public AssetId ProjectIconId { get; private set; }
        public Sprite ProjectIcon { get; private set; }
        public bool Visible { get; private set; }
        public IUIVariables UIVariables { get; private set; }

        /// <summary>
        /// The sprites load one after another, the company logo first. A null id leaves its sprite
        /// null without calling the loader, and a failing load faults the returned task.
        /// </summary>
        public async Task InitializeAsync(StepUIComponentDependencies dependencies)
        {
            UIVariables = dependencies.UIVariables;
			CompanyLogo = CompanyLogoId == null ? null : await dependencies.SpriteLoader.LoadAssetAsync(CompanyLogoId);
			ProjectIcon = ProjectIconId == null ? null : await dependencies.SpriteLoader.LoadAssetAsync(ProjectIconId);
		}

        public void CleanUp() { }
    }
}
