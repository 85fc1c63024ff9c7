/*
 * Arrow view set up with its view model, active-camera provider and tick provider.
 */
namespace Scope.RemoteAR.UI.Annotation
{
    using Scope.Core;

    public interface IArrowAnnotationView : IAnnotationView
    {
        void Setup(ArrowAnnotationViewModel viewModel, IActiveCameraProvider activeCameraProvider, ITickProvider tickProvider);
    }
}
