/*
 * Builds views of type T under a Unity Transform, with or without caching, and raises build and
 * post-build events carrying BuildControlEventArgs.
 */
using UnityEngine;
using System;
using System.Reflection;

namespace Scope.Core.UI {
    /// <summary>
    /// A BuildView delegate builds a T under a parent transform, using the factory passed in.
    /// </summary>
    public delegate T BuildView<T>(IUIControlFactory uIControlFactory, Transform parent) where T : IView;

    public interface IUIControlFactory: IService
	{
		event EventHandler<BuildControlEventArgs> OnBuildControl;
		event EventHandler<BuildControlEventArgs> OnPostBuildControl;
		Assembly Assembly { get; }

		T BuildControl<T>(Transform transform) where T : IView;
        T BuildControlWithoutCaching<T>(Transform transform) where T : IView;
    }
}
