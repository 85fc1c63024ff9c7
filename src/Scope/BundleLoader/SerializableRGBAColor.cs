using UnityEngine;
using Newtonsoft.Json;

namespace Scope.BundleLoader
{
	/// <summary>
	/// A Data Object that represents a Color with alpha in the JSON document.
	/// Notice its structure imitates the JSON exactly. This allows self documentation of our common data structures.
	/// </summary>
	public struct SerializableRGBAColor
	{
		public const string R_KEY = "r";
		public const string G_KEY = "g";
		public const string B_KEY = "b";
		public const string A_KEY = "a";

		[JsonProperty(R_KEY)]
		public float R { get; set; }

		[JsonProperty(G_KEY)]
		public float G { get; set; }

		[JsonProperty(B_KEY)]
		public float B { get; set; }

		[JsonProperty(A_KEY)]
		public float A { get; set; }

		/// <summary>
		/// RGB is on a 0-255 scale but alpha is on a 0-100 scale, so a = 50 gives 0.5.
		/// </summary>
		public Color ToUnityColor()
		{
			return new Color(R / 255, G / 255, B / 255, A / 100);
		}

		/// <summary>
		/// Ignores the stored alpha and returns a fully opaque colour.
		/// </summary>
		public Color ToUnityColorWithoutAlpha()
		{
			return new Color(R / 255, G / 255, B / 255);
		}
	}
}
