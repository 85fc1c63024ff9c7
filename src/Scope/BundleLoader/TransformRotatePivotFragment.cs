using Newtonsoft.Json;

namespace Scope.BundleLoader
{
	[JsonObject(MemberSerialization.OptIn)]
	public class TransformRotatePivotFragment : BaseTimeLineFragment
	{
		public const string AXIS_KEY = "axis";
		public const string ANGLE_KEY = "angle";
		public const string PIVOT_KEY = "rotationPivot";

		public const string EFFECTOR_TYPE = "transformRotatePivot";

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

		/// <summary>
		/// The pivot around which the position of an object is altered by the rotation.
		/// </summary>
		[JsonProperty(PIVOT_KEY)]
		public SerializableVector3 Pivot { get; set; }
	}
}
