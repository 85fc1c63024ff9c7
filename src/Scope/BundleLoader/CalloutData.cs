/*
 * Holds the JSON-mapped settings of one callout. Keys are bound through JsonProperty, while
 * NodeIndex and LayoutVersion are filled afterwards by CalloutDataDeserializer.
 */
using Newtonsoft.Json;

namespace Scope.BundleLoader
{
	public class CalloutData : ICalloutData
	{
		public const string IS_VISIBLE_KEY = "isVisible";
		public const string SCALE_KEY = "scale";
		public const string TITLE_KEY = "title";
		public const string TITLE_TEXT_COLOR_KEY = "titleColor";
		public const string TITLE_BACKGROUND_COLOR_KEY = "titleBackground";
		public const string DESCRIPTION_KEY = "description";
		public const string DESCRIPTION_TEXT_COLOR_KEY = "textColor";
		public const string DESCRIPTION_BACKGORUND_COLOR_KEY = "backgroundColor";
		public const string LINE_COLOR_KEY = "lineColor";
		public const string OFFSET_KEY = "offset";
		public const string WORLDSCALE_KEY = "worldScale";

		/// <summary>
		/// Carries no JsonProperty attribute; CalloutDataDeserializer assigns it after parsing,
		/// overwriting any value from the JSON.
		/// </summary>
		public int NodeIndex { get; set; }

		[JsonProperty(IS_VISIBLE_KEY)]
		public bool IsVisibile { get; set; }

		[JsonProperty(SCALE_KEY)]
		public float Scale { get; set; }

		[JsonProperty(TITLE_KEY)]
		public string Title { get; set; }

		[JsonProperty(TITLE_TEXT_COLOR_KEY)]
		public SerializableRGBColor TitleTextColor { get; set; }

		[JsonProperty(TITLE_BACKGROUND_COLOR_KEY)]
		public SerializableRGBAColor TitleBackgroundColor { get; set; }

		[JsonProperty(DESCRIPTION_KEY)]
		public string Description { get; set; }

		[JsonProperty(DESCRIPTION_TEXT_COLOR_KEY)]
		public SerializableRGBColor DescriptionTextColor { get; set; }

		[JsonProperty(DESCRIPTION_BACKGORUND_COLOR_KEY)]
		public SerializableRGBAColor DescriptionBackgroundColor { get; set; }

		/// <summary>
		/// Nullable, so an absent "lineColor" stays null and CalloutBuilder then derives the line
		/// colour from the description background.
		/// </summary>
		[JsonProperty(LINE_COLOR_KEY)]
		public SerializableRGBAColor? LineColor { get; set; }

		[JsonProperty(OFFSET_KEY)]
		public SerializableVector3 Offset { get; set; }

		/// <summary>
		/// Null when "worldScale" is absent, which switches CalloutBuilder to the relative scale
		/// estimate.
		/// </summary>
		[JsonProperty(WORLDSCALE_KEY)]
		public SerializableVector2? WorldScale { get; set; }

		/// <summary>
		/// Defaults to 1, but the deserializer always sets it from the data version.
		/// </summary>
		public int LayoutVersion { get; set; } = 1;
	}
}
