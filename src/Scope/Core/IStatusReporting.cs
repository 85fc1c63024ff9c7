/*
 * Device capability flags, covering calling, session recording and its maximum length, near
 * interactions, camera swap, MPEG audio and low-memory notification. They are exposed through a
 * provider service.
 */
using System;

namespace Scope.Core
{
    public interface IDeviceCapabilities
    {
        bool CanCall { get; }
        bool SupportsSessionRecording { get; }
        TimeSpan MaxRecordingLength { get; }
        bool SupportsWorldSpaceNearInteractions { get; }
        bool SupportsCameraSwap { get; }
        bool UnityAudioSourceSupportsMpeg { get; }
        bool SupportsLowMemoryNotification { get; }
    }

    public interface IDeviceCapabilitiesProvider : IService
    {
        IDeviceCapabilities Get { get; }
    }
}
