using Newtonsoft.Json;

namespace Scope.BundleLoader
{
	/// <summary>
	/// Serializable class for opacity in/out fragment data.
	/// </summary>
	[JsonObject(MemberSerialization.OptIn)]
	public class ObjectFadeFragment : BaseTimeLineFragment
	{
		public const string VALUE_AT_START_KEY = "valueAtStart";
		public const string VALUE_AT_END_KEY = "valueAtEnd";

		public const string EFFECTOR_TYPE = "objectFade";

		/// <summary>
		/// The opacity value of the object at the beginning of this time period.
		/// </summary>
		[JsonProperty(VALUE_AT_START_KEY)]
		public float ValueAtStart { get; set; }

		/// <summary>
		/// The opacity value of the object at the end of this time period.
		/// </summary>
		[JsonProperty(VALUE_AT_END_KEY)]
		public float ValueAtEnd { get; set; }
	}
}
