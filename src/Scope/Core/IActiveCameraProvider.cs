/*
 * Exposes the currently active Unity camera and the live camera as separate properties.
 */
using UnityEngine;

namespace Scope.Core
{
    public interface IActiveCameraProvider : IService
    {
        Camera ActiveCamera { get; }
        Camera GetLiveCamera { get; }
    }
}
