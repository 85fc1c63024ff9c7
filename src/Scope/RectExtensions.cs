/*
 * Floors position and size, so (1.7, -0.5, 10.9, 3.2) becomes (1, -1, 10, 3).
 */
using UnityEngine;

namespace Scope
{
	public static class RectExtensions
	{
		public static Rect Floored(this Rect rect)
		{
			return new Rect(
				Mathf.Floor(rect.x),
				Mathf.Floor(rect.y),
				Mathf.Floor(rect.width),
				Mathf.Floor(rect.height));
		}
	}
}
