/*
 * Returns Unity's screen safe area as reported, with no adjustment.
 */
using UnityEngine;

namespace Scope.Core
{
	public class DefaultSafeArea : ISafeArea
	{
		public Rect Dimensions => Screen.safeArea;
	}
}
