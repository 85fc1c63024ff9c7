/*
 * Annotation view contract: a visible, cleanable view placed on a layer and exposing its view
 * model.
 */
namespace Scope.RemoteAR.UI.Annotation
{
    using Scope.Core.UI;
    using Foundation.Databinding;

    public interface IAnnotationView : IView, IVisibleElement, ICleanupElement
    {
        void SetLayer(int layer);
        IAnnotationViewModel AnnotationViewModel { get; }
    }
}
