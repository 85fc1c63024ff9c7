/*
 * Service holding the AR viewport's active annotation tool and selected annotation, raising an
 * event when either is changed through its two methods.
 */
namespace Scope.RemoteAR.UI
{
    using System;
    using Scope.Core;

    public interface IARViewportState : IService
    {
        event EventHandler<AnnotationToolTypeEventArgs> OnActiveAnnotationToolChanged;
        event EventHandler<AnnotationEventArgs<ISelectableAnnotation>> OnSelectedAnnotationChanged;
        AnnotationToolType ActiveAnnotationToolType { get; }
        ISelectableAnnotation SelectedAnnotation { get; }

        void SelectAnnotation(ISelectableAnnotation annotation);
        void ChangeActiveAnnotationTool(AnnotationToolType ToAnnotationToolType);
    }
}
