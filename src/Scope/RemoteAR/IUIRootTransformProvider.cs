/*
 * Service exposing the Unity Transform at the root of the UI.
 */
using UnityEngine;

namespace Scope.RemoteAR
{
    public interface IUIRootTransformProvider : Scope.Core.IService
    {
        Transform RootTransform { get; }
    }
}
