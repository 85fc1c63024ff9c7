/*
 * Factory delegates that build an ICoordinator from a UI control factory, dialog provider and
 * parent Transform, optionally taking a typed context first.
 */
using Scope.Core.UI;
using UnityEngine;

namespace Scope.Core.Coordinators
{
  public delegate T BuildCoordinator<T>( IUIControlFactory uIControlFactory, IDialogProvider dialogProvider, Transform parent )
    where T : ICoordinator;

  public delegate T BuildCoordinator<T, C>( C context, IUIControlFactory uIControlFactory, IDialogProvider dialogProvider, Transform parent )
    where T : ICoordinator;
}
