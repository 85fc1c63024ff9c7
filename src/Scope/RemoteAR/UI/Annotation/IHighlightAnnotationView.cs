/*
 * Highlight view set up with its view model and a tick provider.
 */
namespace Scope.RemoteAR.UI.Annotation
{
    using Scope.Core;

    public interface IHighlightAnnotationView : IAnnotationView
    {
        void Setup(HighlightAnnotationViewModel viewModel, ITickProvider tickProvider);
    }
}
