/*
 * Titled page that can be shown, hidden and cleaned up, optionally with a bar action and an icon
 * sprite for it.
 */
using System;
using UnityEngine;
using Scope.Core.UI;

namespace Scope.Core.UI
{
    public interface INavigationPage : IVisibleElement, ICleanupElement
    {
        string Title { get; }

        bool HasBarAction { get; }
        Sprite ActionIcon { get; }
        Action BarAction { get; }
    }
}
