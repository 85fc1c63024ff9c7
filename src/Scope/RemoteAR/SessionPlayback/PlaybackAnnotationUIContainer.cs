/*
 * Creates and destroys the views for annotations during session playback, driven by events from an
 * observable annotation owner. Each add event wraps the new annotation in a view model, asks the
 * UI control factory for the matching view, puts it on the playback layer and sets it up. The
 * annotation-to-view dictionary then lets the delete event find that view and tear it down. Views
 * that need viewport state get a fixed state that has no tool switching or selection. Cleanup
 * detaches the handlers from the owner but leaves any views already built in place.
 */
using UnityEngine;
using Scope.Core;
using Scope.Core.UI;
using Scope.RemoteAR.UI;
using Scope.RemoteAR.UI.Annotation;
using System.Collections.Generic;
using ICleanupElement = Scope.Core.UI.ICleanupElement;

namespace Scope.RemoteAR.SessionPlayback
{
    public class PlaybackAnnotationUIContainer
    {
        /// <summary>
        /// Viewport state for playback. The tool is always HAND and nothing is ever selected. Event
        /// subscriptions are discarded and the change methods do nothing, so views that depend on
        /// this state never see a selection or tool change.
        /// </summary>
        private class PlaybackViewportState : IARViewportState
        {
            public AnnotationToolType ActiveAnnotationToolType
            {
                get
                {
                    return AnnotationToolType.HAND;
                }
            }

            public ISelectableAnnotation SelectedAnnotation
            {
                get
                {
                    return null;
                }
            }

            public event System.EventHandler<AnnotationToolTypeEventArgs> OnActiveAnnotationToolChanged
            {
                add { }
                remove { }
            }

            public event System.EventHandler<AnnotationEventArgs<ISelectableAnnotation>> OnSelectedAnnotationChanged
            {
                add { }
                remove { }
            }

            public void ChangeActiveAnnotationTool(AnnotationToolType ToAnnotationToolType)
            {
            }

            public void SelectAnnotation(ISelectableAnnotation annotation)
            {
            }
        }

        private PlaybackViewportState playbackViewportState = new PlaybackViewportState();

        /// <summary>
        /// Every playback view is put on this same layer.
        /// </summary>
        private const int playbackLayer = 24;

        /// <summary>
        /// Keyed by annotation. Add throws if the same annotation is reported as added twice, and
        /// an entry is removed when its deletion event arrives.
        /// </summary>
        private Dictionary<IAnnotation, IAnnotationView> annotationsViews = new Dictionary<IAnnotation, IAnnotationView>();

        private readonly IUIControlFactory uiControlFactory;
        private readonly Transform parent;
        private readonly IObservableAnnotationOwner annotationOwner;
        private readonly IActiveCameraProvider activeCameraProvider;
        private readonly IScreenScaleFactor screenScale;
        private readonly ITickProvider tickProvider;

        public PlaybackAnnotationUIContainer(IUIControlFactory uiControlFactory, Transform parent,
            IObservableAnnotationOwner annotationOwner, IActiveCameraProvider activeCameraProvider,
            ITickProvider tickProvider)
        {
            if (uiControlFactory == null)
            {
                throw new System.ArgumentNullException("uiControlFactory");
            }

            if (parent == null)
            {
                throw new System.ArgumentNullException("parent");
            }

            if (annotationOwner == null)
            {
                throw new System.ArgumentNullException("annotationOwner");
            }

            if (activeCameraProvider == null)
            {
                throw new System.ArgumentNullException("activeCameraProvider");
            }

            this.uiControlFactory = uiControlFactory;
            this.parent = parent;
            this.annotationOwner = annotationOwner;
            this.activeCameraProvider = activeCameraProvider;
            this.tickProvider = tickProvider;

            // Playback uses a scale factor of 1 for speech bubbles.
            screenScale = new PlaybackScreenScale();

            // The owner holds references to these handlers until Cleanup removes them.
            annotationOwner.AfterAnnotationDeleted += OnAfterAnnotationDeleted;
            annotationOwner.ArrowAnnotationAdded += OnArrowAnnotationAdded;
            annotationOwner.HighlightAnnotationAdded += OnHighlightAnnotationAdded;
            annotationOwner.CursorAnnotationAdded += OnCursorAnnotationAdded;
            annotationOwner.LineAnnotationAdded += OnLineAnnotationAdded;
            annotationOwner.SpeechBubbleAnnotationAdded += OnSpeechBubbleAnnotationAdded;
        }

        private void OnLineAnnotationAdded(object sender, AnnotationEventArgs<ILineAnnotation> e)
        {
            var viewModel = new LineAnnotationViewModel(e.Annotation);

            var view = uiControlFactory.BuildControl<ILineAnnotationView>(parent);

            view.SetLayer(playbackLayer);
            view.Setup(viewModel);
            annotationsViews.Add(e.Annotation, view);
        }

        private void OnCursorAnnotationAdded(object sender, AnnotationEventArgs<ICursorAnnotation> e)
        {
            var viewModel = new CursorAnnotationViewModel(e.Annotation);

            // Unlike the other views, the cursor view is requested with a null parent rather than
            // the container's parent transform.
            var view = uiControlFactory.BuildControl<ICursorAnnotationView>(null);

            view.SetLayer(playbackLayer);
            view.Setup(viewModel);
            annotationsViews.Add(e.Annotation, view);
        }

        private void OnHighlightAnnotationAdded(object sender, AnnotationEventArgs<IHighlightAnnotation> e)
        {
            var viewModel = new HighlightAnnotationViewModel(e.Annotation, playbackViewportState);

            var view = uiControlFactory.BuildControl<IHighlightAnnotationView>(parent);

            view.SetLayer(playbackLayer);
            view.Setup(viewModel, tickProvider);
            annotationsViews.Add(e.Annotation, view);
        }

        private void OnArrowAnnotationAdded(object sender, AnnotationEventArgs<IArrowAnnotation> e)
        {
            var viewModel = new ArrowAnnotationViewModel(e.Annotation, playbackViewportState);

            var view = uiControlFactory.BuildControl<IArrowAnnotationView>(parent);

            view.SetLayer(playbackLayer);
            view.Setup(viewModel, activeCameraProvider, tickProvider);
            annotationsViews.Add(e.Annotation, view);
        }

        private void OnSpeechBubbleAnnotationAdded(object sender, AnnotationEventArgs<ISpeechBubbleAnnotation> e)
        {
            var viewModel = new SpeechBubbleAnnotationViewModel(e.Annotation, playbackViewportState);

            var view = uiControlFactory.BuildControl<ISpeechBubbleAnnotationView>(parent);

            view.SetLayer(playbackLayer);
            view.Setup(viewModel, activeCameraProvider, screenScale, false);
            annotationsViews.Add(e.Annotation, view);
        }

        private void OnAfterAnnotationDeleted(object sender, AnnotationEventArgs e)
        {
            IAnnotationView view;

            // Deletion events for annotations that have no view here are ignored.
            if (annotationsViews.TryGetValue(e.Annotation, out view))
            {
                // The teardown runs in this order: drop the entry, dispose the view model so it
                // stops listening to the annotation, let the view clean up, then destroy its
                // GameObject at once. The casts throw InvalidCastException if a view is not an
                // ICleanupElement MonoBehaviour.
                annotationsViews.Remove(e.Annotation);
                view.AnnotationViewModel.Dispose();
                ((ICleanupElement)view).CleanUp();
                Object.DestroyImmediate(((MonoBehaviour)view).gameObject);
            }
        }

        public void Cleanup()
        {
            // This only unsubscribes. Views still in annotationsViews are neither cleaned up nor
            // destroyed here.
            annotationOwner.SpeechBubbleAnnotationAdded -= OnSpeechBubbleAnnotationAdded;
            annotationOwner.LineAnnotationAdded -= OnLineAnnotationAdded;
            annotationOwner.HighlightAnnotationAdded -= OnHighlightAnnotationAdded;
            annotationOwner.CursorAnnotationAdded -= OnCursorAnnotationAdded;
            annotationOwner.ArrowAnnotationAdded -= OnArrowAnnotationAdded;
            annotationOwner.AfterAnnotationDeleted -= OnAfterAnnotationDeleted;
        }
    }
}
