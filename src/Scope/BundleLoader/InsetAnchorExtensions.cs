/*
 * Classifies an inset anchor by column and by row. Each of the nine anchors named here is true for
 * exactly one of IsLeft, IsRight and IsHorizontalCenter and for exactly one of IsTop, IsBottom and
 * IsVerticalCenter; for example TopRight is right and top, while Center is both centers. Any other
 * value returns false from all six.
 */
namespace Scope.BundleLoader
{
	public static class InsetAnchorExtensions
	{
		public static bool IsLeft(this InsetAnchor anchor)
		{
			switch (anchor)
			{
				case InsetAnchor.TopLeft:
				case InsetAnchor.MiddleLeft:
				case InsetAnchor.BottomLeft:
					return true;
				default:
					return false;
			}
		}

		public static bool IsRight(this InsetAnchor anchor)
		{
			switch (anchor)
			{
				case InsetAnchor.TopRight:
				case InsetAnchor.MiddleRight:
				case InsetAnchor.BottomRight:
					return true;
				default:
					return false;
			}
		}

		public static bool IsHorizontalCenter(this InsetAnchor anchor)
		{
			switch (anchor)
			{
				case InsetAnchor.TopMiddle:
				case InsetAnchor.Center:
				case InsetAnchor.BottomMiddle:
					return true;
				default:
					return false;
			}
		}

		public static bool IsTop(this InsetAnchor anchor)
		{
			switch (anchor)
			{
				case InsetAnchor.TopLeft:
				case InsetAnchor.TopMiddle:
				case InsetAnchor.TopRight:
					return true;
				default:
					return false;
			}
		}

		public static bool IsBottom(this InsetAnchor anchor)
		{
			switch (anchor)
			{
				case InsetAnchor.BottomLeft:
				case InsetAnchor.BottomMiddle:
				case InsetAnchor.BottomRight:
					return true;
				default:
					return false;
			}
		}

		public static bool IsVerticalCenter(this InsetAnchor anchor)
		{
			switch (anchor)
			{
				case InsetAnchor.MiddleLeft:
				case InsetAnchor.Center:
				case InsetAnchor.MiddleRight:
					return true;
				default:
					return false;
			}
		}
	}
}
