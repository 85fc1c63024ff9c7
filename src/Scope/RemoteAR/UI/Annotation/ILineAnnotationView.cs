/*
 * Line view set up from a line annotation view model alone.
 */
namespace Scope.RemoteAR.UI.Annotation
{
    public interface ILineAnnotationView : IAnnotationView
    {
        void Setup(LineAnnotationViewModel viewModel);
    }
}
