/*
 * Annotation view model that reports whether it is selected and can be selected.
 */
namespace Scope.RemoteAR.UI.Annotation
{
    public interface ISelectableAnnotationViewModel : IAnnotationViewModel
    {
        bool IsSelected { get; }
        void Select();
    }
}
