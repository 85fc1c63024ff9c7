/*
 * Contract for an AR backend: its type, its camera, activation, copying camera settings, pause and
 * resume.
 */
using UnityEngine;

namespace Scope
{
    public interface IARPlatform
    {
        ARType PlatformType { get; }
        Camera Camera { get; }
        void SetActive(bool enable);
        void CopyCameraSettings(Camera copySource);
        void Pause();
        void Resume();
    }
}
