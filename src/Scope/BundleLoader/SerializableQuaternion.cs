/*
 * JSON data object for a quaternion in which only the x, y, z and w keys are serialized, since
 * serialization is opt-in. It converts to a Unity Quaternion either as a raw copy or with a
 * handedness change.
 */
using UnityEngine;
using Newtonsoft.Json;
using Scope.Core;

namespace Scope.BundleLoader
{
	/// <summary>
	/// A data object to store a unity Quaternion as float
	/// </summary>
	[JsonObject(MemberSerialization.OptIn)]
	public struct SerializableQuaternion
	{
		public const string X_KEY = "x";
		public const string Y_KEY = "y";
		public const string Z_KEY = "z";
		public const string W_KEY = "w";

		[JsonProperty(X_KEY)]
		public float X { get; set; }

		[JsonProperty(Y_KEY)]
		public float Y { get; set; }

		[JsonProperty(Z_KEY)]
		public float Z { get; set; }

		[JsonProperty(W_KEY)]
		public float W { get; set; }

		public Quaternion ToUnityQuaternionConvertHandedness()
		{
			// Negating Y and Z mirrors the rotation across the X axis, matching
			// SerializableVector3, which negates X; e.g. (0.1, 0.2, 0.3, 0.9) becomes (0.1, -0.2,
			// -0.3, 0.9).
			return new Quaternion(X, -Y, -Z, W);
		}

        public Quaternion ToUnityQuaternionRaw()
        {
			return new Quaternion(X, Y, Z, W);
        }
	}
}
