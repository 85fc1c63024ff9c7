using UnityEngine;

namespace Scope
{
	public static class VectorExtensions
	{
		/// <summary>
		/// epsilon is compared against the squared distance. The default 1e-9 accepts distances
		/// below about 3.2e-5.
		/// </summary>
		public static bool VeryNear(this Vector2 v, Vector2 other, float epsilon = 1e-9f)
		{
			float sqrDist = (v - other).sqrMagnitude;
			return sqrDist < epsilon; // when debugging check this value is infinitely part of float in inspector
		}
		public static bool VeryNear(this Vector3 v, Vector3 other, float epsilon = 1e-9f)
		{
			float sqrDist = (v - other).sqrMagnitude;
			return sqrDist < epsilon; // when debugging check this value is infinitely part of float in inspector
		}
		public static bool VeryNear(this Vector4 v, Vector4 other, float epsilon = 1e-9f)
		{
			float sqrDist = (v - other).sqrMagnitude;
			return sqrDist < epsilon; // when debugging check this value is infinitely part of float in inspector
		}

	}
}
