/*
 * Speech-bubble view set up with view model, active camera, screen scale and an edit flag.
 */
namespace Scope.RemoteAR.UI.Annotation
{
    using Scope.Core;

    public interface ISpeechBubbleAnnotationView : IAnnotationView
    {
        void Setup(SpeechBubbleAnnotationViewModel viewModel, IActiveCameraProvider activeCameraProvider, IScreenScaleFactor screenScale, bool canEdit);
    }
}
