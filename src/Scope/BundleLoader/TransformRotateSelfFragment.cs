using Newtonsoft.Json;

namespace Scope.BundleLoader
{
	[JsonObject(MemberSerialization.OptIn)]
	public class TransformRotateSelfFragment : BaseTimeLineFragment
	{
		public const string AXIS_KEY = "axis";
		public const string ANGLE_KEY = "angle";

		public const string EFFECTOR_TYPE = "transformRotateSelf";

		/// <summary>
		/// The axis around which the rotation occurs.
		/// </summary>
		[JsonProperty(AXIS_KEY)]
		public SerializableVector3 Axis { get; set; }

		/// <summary>
		/// The angle of the desired rotation.
		/// </summary>
		[JsonProperty(ANGLE_KEY)]
		public float Angle { get; set; }
	}
}
