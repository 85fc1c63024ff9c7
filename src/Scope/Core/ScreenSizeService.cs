using System;
using UnityEngine;

namespace Scope.Core
{
	/// <summary>
	/// Compares the screen size once a frame and announces a change.
	/// </summary>
	public class ScreenSizeService : MonoBehaviour, IScreenSizeService
	{
		public event EventHandler<ScreenSizeChangedEventArgs> ScreenSizeChanged;

		private Vector2 size;

		private void Awake()
		{
			size = new Vector2(Screen.width, Screen.height);
		}

		private void Update()
		{
			var newSize = new Vector2(Screen.width, Screen.height);
			if (newSize != size)
			{
				var oldSize = size;
				size = newSize;
				ScreenSizeChanged?.Invoke(this, new ScreenSizeChangedEventArgs(oldSize, newSize));
			}
		}
	}
}
