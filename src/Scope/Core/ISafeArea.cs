/*
 * Exposes the safe area's dimensions as a Unity Rect.
 */
using UnityEngine;

namespace Scope.Core
{
    public interface ISafeArea
    {
        Rect Dimensions { get; }
    }
}
