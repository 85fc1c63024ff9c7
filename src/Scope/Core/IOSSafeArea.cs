/*
 * In landscape, widens Unity's safe area so it reaches one screen edge; every other orientation is
 * returned unchanged.
 */
using UnityEngine;

namespace Scope.Core
{
	public class IOSSafeArea : ISafeArea
	{
		public Rect Dimensions
		{
			get
			{
				Rect area = Screen.safeArea;
				if (Screen.orientation == ScreenOrientation.LandscapeLeft)
				{
					// Example: screen width 2436 and x 132 give width 2304, so the area now ends
					// at the right edge.
					area.width = (Screen.width - area.x);
				}
				else if (Screen.orientation == ScreenOrientation.LandscapeRight)
				{
					// Adding x to the width before zeroing x keeps the right edge in place while
					// the area extends to the left edge.
					area.width += area.x;
					area.x = 0;
				}

				return area;
			}
		}
	}
}
