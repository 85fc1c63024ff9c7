using Newtonsoft.Json;

namespace Scope.BundleLoader
{
	/// <summary>
	/// Missing the OptIn JsonObject attribute that its siblings use, so the default member
	/// serialization of the class applies.
	/// </summary>
	public class TransformScaleFragment : BaseTimeLineFragment
	{
		public const string VALUE_AT_START_KEY = "valueAtStart";
		public const string VALUE_AT_END_KEY = "valueAtEnd";

		public const string EFFECTOR_TYPE = "transformScale";
		public const string RELATIVE_SCALE_AMOUNT_KEY = "scale";

		/// <summary>
		/// The starting scale in relation to the asset's original scale.
		/// Defaults to (1, 1, 1).
		/// </summary>
		[JsonProperty(VALUE_AT_START_KEY)]
		public SerializableVector3? ValueAtStart { get; set; }

		/// <summary>
		/// The ending scale in relation to the asset's original scale.
		/// Defaults to (1, 1, 1).
		/// </summary>
		[JsonProperty(VALUE_AT_END_KEY)]
		public SerializableVector3? ValueAtEnd { get; set; }

		/// <summary>
		/// A relative scale that will be <b>multiplied</b> to the object's current scale.
		/// Only used if <see cref="ValueAtEnd"/> is <see langword="null"/> and
		/// <see cref="ValueAtStart"/> is <see cref="SerializableVector3.Zero"/>.
		/// </summary>
		[JsonProperty(RELATIVE_SCALE_AMOUNT_KEY)]
		public SerializableVector3? RelativeScaleAmount { get; set; }
	}
}
