/*
 * Computes the device's feature capabilities and publishes them through the base
 * UpdateableServiceProvider. Six features are each decided by their own injected
 * IsSupportedCalculation: annotation, speech bubbles, precision mode, persistent annotations,
 * document viewer and camera swap. Each calculation receives the AR platform, the device
 * capabilities and a call session, which may be null. The constructor computes a first value with
 * no session. Callers recompute later with RecalculateCapabilities or, when a call exists,
 * RecalculateCapabilitiesForCallSession, and each recompute builds a new Capabilities object and
 * passes it to SetService.
 */
using Scope.RemoteAR.Services;
using System;

namespace Scope.Core
{
    public class UpdateableCapabilitiesProvider : UpdateableServiceProvider<Capabilities>, ICapabilitiesUpdateTrigger
    {
        private readonly Core.ARPlatform.PlatformType deviceARPlatform;
        private readonly IDeviceCapabilities deviceCapabilities;
        private readonly IsSupportedCalculation AnnotationCapabilityProvider;
        private readonly IsSupportedCalculation SpeechBubbleCapabilityProvider;
        private readonly IsSupportedCalculation PrecisionModeCapabilityProvider;
        private readonly IsSupportedCalculation PersistentAnnotationsCapability;
        private readonly IsSupportedCalculation DocumentViewerCapability;
        private readonly IsSupportedCalculation CameraSwapCapabilityProvider;

        public UpdateableCapabilitiesProvider(
            Core.ARPlatform.PlatformType deviceARPlatform,
            IDeviceCapabilitiesProvider deviceCapabilitiesProvider,
            IsSupportedCalculation getAnnotationCapabilityProvider,
            IsSupportedCalculation getSpeechBubbleCapability,
            IsSupportedCalculation getPrecisionModeCapability,
            IsSupportedCalculation getPersistentAnnotationsCapability,
            IsSupportedCalculation getDocumentViewerCapability,
            IsSupportedCalculation getCameraSwapCapability
            ) : base()
        {

            this.deviceARPlatform = deviceARPlatform;
            if (deviceCapabilitiesProvider == null)
            {
                throw new ArgumentNullException("deviceCapabilitiesProvider");
            }
            // The device capabilities are read once from the provider's Get and kept. Every later
            // recalculation reuses this same value instead of asking the provider again.
            deviceCapabilities = deviceCapabilitiesProvider.Get;
            // All six calculations are required. A null one fails construction before any
            // capability is computed.
            AnnotationCapabilityProvider = getAnnotationCapabilityProvider ?? throw new ArgumentNullException("getAnnotationCapabilityProvider");
            SpeechBubbleCapabilityProvider = getSpeechBubbleCapability ?? throw new ArgumentNullException("getSpeechBubbleCapability");
            PrecisionModeCapabilityProvider = getPrecisionModeCapability ?? throw new ArgumentNullException("getPrecisionModeCapability");
            PersistentAnnotationsCapability = getPersistentAnnotationsCapability ?? throw new ArgumentNullException("getPersistentAnnotationsCapability");
            DocumentViewerCapability = getDocumentViewerCapability ?? throw new ArgumentNullException("getDocumentViewerCapability");
            CameraSwapCapabilityProvider = getCameraSwapCapability ?? throw new ArgumentNullException("getCameraSwapCapability");
            // This runs last, after every field is set, because the calculation calls each of the
            // stored delegates.
            RecalculateCapabilities();

        }


        /// <summary>
        /// Use this method to calculate capabilities without any knowledge of 
        /// any call session
        /// </summary>
        public void RecalculateCapabilities()
        {
            // A null session is passed to every calculation, and each calculation decides what no
            // session means for its result.
            ICallSession noCallSessionNoProblem = null;
            RecalculateCapabilitiesForCallSession(noCallSessionNoProblem);
        }

        public void RecalculateCapabilitiesForCallSession(ICallSession callSession)
        {
            // SetService receives a newly built object on every call, even when no result changed.
            SetService(CalculateCurrentCapabilities(callSession));
        }

        private Capabilities CalculateCurrentCapabilities(ICallSession callSession)
        {
            // Named arguments tie each delegate to its Capabilities parameter, so the order of
            // these lines does not matter, but which delegate goes to which name does.
            var capabilities = new Capabilities(
                supportsAnnotation: AnnotationCapabilityProvider(deviceARPlatform, deviceCapabilities, callSession),
                supportsSpeechBubbles: SpeechBubbleCapabilityProvider(deviceARPlatform, deviceCapabilities, callSession),
                supportsPrecisionMode: PrecisionModeCapabilityProvider(deviceARPlatform, deviceCapabilities, callSession),
                supportsPersistentAnnotations: PersistentAnnotationsCapability(deviceARPlatform, deviceCapabilities, callSession),
                supportsDocumentViewer: DocumentViewerCapability(deviceARPlatform, deviceCapabilities, callSession),
                supportsCameraSwap: CameraSwapCapabilityProvider(deviceARPlatform, deviceCapabilities, callSession)
            );
            return capabilities;
        }
    }
}
