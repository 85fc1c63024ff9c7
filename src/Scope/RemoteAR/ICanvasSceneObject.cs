/*
 * Pairs a Unity Canvas with a root Transform.
 */
using UnityEngine;

namespace Scope.RemoteAR
{
    public interface ICanvasSceneObject
    {
        Transform Root { get; }
        Canvas Canvas { get; }
    }
}
