/*
 * Base view model for annotations that can be selected through the shared viewport state. The
 * constructor subscribes to selection changes, and each change republishes IsSelected until
 * Dispose unsubscribes.
 */
using System;
using Scope.Core;

namespace Scope.RemoteAR.UI.Annotation
{
    public abstract class SelectableAnnotationViewModel<T> : AnnotationViewModel<T>,
        ISelectableAnnotationViewModel
        where T : IAnnotation
    {
        protected readonly IARViewportState arViewportState;

        public SelectableAnnotationViewModel(T annotation, IARViewportState arViewportState)
            : base(annotation)
        {
            this.arViewportState = arViewportState ?? throw new ArgumentNullException(nameof(arViewportState));

            arViewportState.OnSelectedAnnotationChanged += OnSelectedAnnotationChanged;
        }

        public void Select()
        {
            // The explicit cast throws if the annotation does not implement ISelectableAnnotation.
            // Selection is requested only when the current user owns the annotation; otherwise the
            // call does nothing.
            var selectableAnnotation = (ISelectableAnnotation) Annotation;

            if (selectableAnnotation.isOwnedByCurrentUser)
                arViewportState.SelectAnnotation(selectableAnnotation);
        }

        public bool IsSelected => arViewportState.SelectedAnnotation == Annotation;

        private void OnSelectedAnnotationChanged(object sender, AnnotationEventArgs<ISelectableAnnotation> e)
        {
            NotifyProperty(nameof(IsSelected), IsSelected);
        }

        public override void Dispose()
        {
            base.Dispose();
            
            arViewportState.OnSelectedAnnotationChanged -= this.OnSelectedAnnotationChanged;
        }
    }
}
