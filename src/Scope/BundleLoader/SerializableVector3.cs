using UnityEngine;
using Newtonsoft.Json;

namespace Scope.BundleLoader
{
	/// <summary>
	/// A Data Object that represents a Vector3 in the JSON document.
	/// Notice its structure imitates the JSON exactly. This allows self documentation of our common data structures.
	/// </summary>
	[JsonObject(MemberSerialization.OptIn)]
	public struct SerializableVector3
	{
		public const string X_KEY = "x";
		public const string Y_KEY = "y";
		public const string Z_KEY = "z";

		[JsonProperty(X_KEY)]
		public float X { get; set; }

		[JsonProperty(Y_KEY)]
		public float Y { get; set; }

		[JsonProperty(Z_KEY)]
		public float Z { get; set; }

		/// <summary>
		/// Handy default for a missing position or offset.
		/// </summary>
		static public readonly SerializableVector3 Zero = new SerializableVector3 { X = 0, Y = 0, Z = 0 };

		/// <summary>
		/// Negates only X, so (1, 2, 3) becomes (-1, 2, 3); rotations use the matching Y/Z flip.
		/// </summary>
		public Vector3 ToUnityVector3ConvertHandedness() 
		{
			// Convert from the left-handed to right-handed coordinate system
			return new Vector3(-X, Y, Z);
		}

		public Vector3 ToUnityVector3Raw()
        {
			return new Vector3(X, Y, Z);
        }
	}
}
