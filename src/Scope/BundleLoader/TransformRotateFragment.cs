using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Runtime.Serialization;

namespace Scope.BundleLoader
{
	[JsonObject(MemberSerialization.OptIn)]
	public class TransformRotateFragment : BaseTimeLineFragment
	{
		/// <summary>
		/// The different modes for rotating objects.
		/// </summary>
		public enum RotationMode
		{
			/// <summary>
			/// Will rotate an object around a pivot point that may or may not be inside the object.
			/// </summary>
			[EnumMember(Value = "aroundPivot")]
			AroundPivot,

			/// <summary>
			/// Will rotate an object around it's own up vector.
			/// </summary>
			[EnumMember(Value = "aroundSelf")]
			AroundSelf,
		}

		public const string AXIS_KEY = "axis";
		public const string ANGLE_KEY = "angle";
		public const string ROTATION_MODE_KEY = "rotationMode";
		public const string PIVOT_KEY = "rotationPivot";
		public const string EFFECTOR_TYPE = "transformRotate";

		/// <summary>
		/// Not bound to any property in this class.
		/// </summary>
		public const string OBSOLETE_ROTATION_AMOUNT_KEY = "rotationAmount";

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
		/// The <see cref="RotationMode"/>.
		/// </summary>
		[JsonProperty(ROTATION_MODE_KEY)]
		[JsonConverter(typeof(StringEnumConverter))]
		public RotationMode Mode { get; set; }

		/// <summary>
		/// The pivot around which the position of an object is altered by the rotation.
		/// Is unused by <see cref="RotationMode.AroundSelf"/>.
		/// </summary>
		[JsonProperty(PIVOT_KEY)]
		public SerializableVector3 Pivot { get; set; }
	}
}
