using UnityEngine;
using Newtonsoft.Json;

namespace Scope.BundleLoader
{
	/// <summary>
	/// A Data Object that represents a Color in the JSON document.
	/// Notice its structure imitates the JSON exactly. This allows self documentation of our common data structures.
	/// </summary>
	[JsonObject(MemberSerialization.OptIn)]
	public struct SerializableRGBColor
	{
		public const string R_KEY = "r";
		public const string G_KEY = "g";
		public const string B_KEY = "b";

		[JsonProperty(R_KEY)]
		public float R { get; set; }

		[JsonProperty(G_KEY)]
		public float G { get; set; }

		[JsonProperty(B_KEY)]
		public float B { get; set; }

		/// <summary>
		/// Channels arrive on a 0-255 scale, so r = 255 gives 1.0 and r = 128 gives about 0.50;
		/// alpha stays at 1.
		/// </summary>
		public Color ToUnityColor()
		{
			return new Color(R / 255, G / 255, B / 255);
		}
	}
}
