using UnityEngine;
using Newtonsoft.Json;

namespace Scope.BundleLoader
{
	/// <summary>
	/// A data object containing two floats. Used for storing Vector2 in the Serialization layer.
	/// </summary>
	[JsonObject(MemberSerialization.OptIn)]
	public struct SerializableVector2
	{
		public const string X_KEY = "x";
		public const string Y_KEY = "y";

		[JsonProperty(X_KEY)]
		public float X { get; set; }

		[JsonProperty(Y_KEY)]
		public float Y { get; set; }

		/// <summary>
		/// Passes the values straight through with no handedness change.
		/// </summary>
		public Vector2 ToUnityVector2() 
		{ 
			return new Vector2(X, Y);
		}
	}
}
