using Newtonsoft.Json;

namespace Scope.BundleLoader
{
	/// <summary>
	/// Serializable class for color fragment data.
	/// </summary>
	[JsonObject(MemberSerialization.OptIn)]
	public class ObjectColorFragment : BaseTimeLineFragment
	{
		/// <summary>
		/// A hex colour string; it is not parsed or checked here.
		/// </summary>
		public const string TARGET_VALUE_KEY = "targetValue";

		public const string EFFECTOR_TYPE = "objectColor";

		/// <summary>
		/// The hex value of the final color.
		/// </summary>
		[JsonProperty(TARGET_VALUE_KEY)]
		public string HexTargetValue { get; set; }


	}

}
