/*
 * Entry point that renders a recorded session to a binary stream. The constructor creates a
 * playback service with a playback annotation factory, the given manifest loader, and
 * BuildPlaybackContainer as a callback. When the service invokes that callback, a playback
 * annotation UI container is built with the shared UI control factory. RenderToStream forwards
 * output size, frame rate, writer and manifest URL to the service.
 */
using System.IO;
using Scope.Core.UI;
using Scope.RemoteAR.SessionPlayback;
using Scope.RemoteAR.UI.Annotation;
using Scope.Core;
using Scope.SessionFrameRenderer;
using UnityEngine;

namespace Scope.SessionFrameRenderer
{
    public class SessionFrameRendererApplication
    {
        private PlaybackAnnotationUIContainer playbackAnnotationUIContainer;

        private readonly IUIControlFactory uIControlFactory;

        private readonly SessionPlaybackService sessionPlaybackService; 

        public SessionFrameRendererApplication(IRecordingManifestLoader recordingManifestLoader, IUIControlFactory uIControlFactory)
        {
            this.uIControlFactory = uIControlFactory;
            sessionPlaybackService = new SessionPlaybackService(new PlaybackAnnotationFactory() as IAnnotationFactory, recordingManifestLoader, BuildPlaybackContainer);
        }

        void BuildPlaybackContainer(IObservableAnnotationOwner observableAnnotationOwner, Transform parent, IActiveCameraProvider activeCameraProvider, ITickProvider tickProvider)
        {
            // Each call replaces the container stored by the previous call.
            playbackAnnotationUIContainer = new PlaybackAnnotationUIContainer(uIControlFactory, parent, observableAnnotationOwner, activeCameraProvider, tickProvider);
        }

        public void RenderToStream(int width, int height, int framerate, BinaryWriter binaryWriter, string manifestUrl)
        {
            sessionPlaybackService.Start(width, height, framerate, binaryWriter, manifestUrl);
        }
    }
}
