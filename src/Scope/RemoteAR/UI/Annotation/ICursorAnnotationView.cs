/*
 * Cursor view set up from a cursor annotation view model alone.
 */
namespace Scope.RemoteAR.UI.Annotation
{
    public interface ICursorAnnotationView : IAnnotationView
    {
        void Setup(CursorAnnotationViewModel viewModel);
    }
}
