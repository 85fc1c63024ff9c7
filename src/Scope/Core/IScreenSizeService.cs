/*
 * Service that raises ScreenSizeChanged with ScreenSizeChangedEventArgs.
 */
using System;
using UnityEngine;

namespace Scope.Core
{
	public interface IScreenSizeService : IService
	{
		event EventHandler<ScreenSizeChangedEventArgs> ScreenSizeChanged;
	}
}
