/*
 * Holds one Text3D entry. Text, HexColor and Anchor are read from the JSON keys text, color and
 * anchor, with the anchor given by enum name, and NodeIndex and Color are assigned after parsing.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using UnityEngine;

namespace Scope.BundleLoader
{
	public class Text3DData : IText3DData
	{
		public int NodeIndex { get; set; }
		public Color Color { get; set; }

		[JsonProperty(TEXT_KEY)]
		public string Text { get; set; }

		[JsonProperty(COLOR_KEY)]
		public string HexColor { get; set; }

		[JsonProperty(ANCHOR_KEY)]
		[JsonConverter(typeof(StringEnumConverter))]
		public Text3DAnchor Anchor { get; set; }

		public const string TEXT_KEY = "text";
		public const string COLOR_KEY = "color";
		public const string ANCHOR_KEY = "anchor";
	}
}
