/*
 * Highlight sphere timeline fragment holding a hex color string, a scale and an offset; when the
 * JSON omits scale or offset, the initializers keep them at 1 and zero.
 */
using Newtonsoft.Json;

namespace Scope.BundleLoader
{
	[JsonObject(MemberSerialization.OptIn)]
	public class HighlightSphereFragment : BaseTimeLineFragment
	{
		public const string COLOR_KEY = "color";

		public const string EFFECTOR_TYPE = "highlightSphere";
		public const string SCALE_KEY = "scale";
		public const string OFFSET_KEY = "offset";

		[JsonProperty(COLOR_KEY)]
		public string HexColor { get; set; }

		[JsonProperty(SCALE_KEY)]
		public float Scale { get; set; } = 1f;

		[JsonProperty(OFFSET_KEY)]
		public SerializableVector3 Offset { get; set; } = SerializableVector3.Zero;
	}
}
