/*
 * Event arguments carrying the screen size before and after a change as Vector2 values.
 */
using System;
using UnityEngine;

namespace Scope.Core
{
	public class ScreenSizeChangedEventArgs : EventArgs
	{
		public Vector2 OldSize { get; }
		public Vector2 NewSize { get; }

		public ScreenSizeChangedEventArgs(Vector2 oldSize, Vector2 newSize)
		{
			OldSize = oldSize;
			NewSize = newSize;
		}
	}
}
