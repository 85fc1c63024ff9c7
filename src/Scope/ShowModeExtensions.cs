/*
 * Maps each ShowMode to the Visibility of the same name; any other value throws OverflowException
 * with that value in its message.
 */
using System;

namespace Scope
{
	public static class ShowModeExtensions
	{
		public static Visibility AsVisibility(this ShowMode showMode)
		{
			switch(showMode)
			{
				case ShowMode.Hidden:
					return Visibility.Hidden;

				case ShowMode.Ghosted:
					return Visibility.Ghosted;

				case ShowMode.Solid:
					return Visibility.Solid;

				default:
					throw new OverflowException($"Cannot convert ShowMode of value {showMode} to Visibility");
			}
		}
	}
}
