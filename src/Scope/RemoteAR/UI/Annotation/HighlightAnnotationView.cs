/*
 * Highlight annotation component that shows a coloured sphere pulsing from zero up to the view
 * model's maximum size. Setup binds the view model, applies position, size, colour and visibility,
 * subscribes to binding updates, and registers UpdateAnnotation with the tick provider, which
 * drives the pulse on each tick. Update writes transform changes back into the view model. CleanUp
 * destroys the object, unsubscribes, passes the tick callback to UnregisterTick and clears the
 * view model, so a later tick skips the animation.
 */
using System;
using Foundation.Databinding;
using UnityEngine;
using Scope.Core;
using Scope.Core.UI;

namespace Scope.RemoteAR.UI.Annotation
{
    [UIControl(typeof(IHighlightAnnotationView), typeof(GenericViewBuilder<HighlightAnnotationView>), null)]
    public class HighlightAnnotationView : AnnotationView, IHighlightAnnotationView
    {
        [SerializeField] private GameObject SelectedVisualization;

        [SerializeField] private SphereCollider SphereCollider;

        [SerializeField] private MeshRenderer SphereMeshRenderer;

        [SerializeField] private BindingContext BindingContext;

        /// <summary>
        /// Length of one pulse in seconds, set in the inspector.
        /// </summary>
        [SerializeField] private float Duration;

        private float elapsedTime;

        protected HighlightAnnotationViewModel viewModel;

        private ITickProvider tickProvider;

        public virtual void Setup(HighlightAnnotationViewModel viewModel, ITickProvider tickProvider)
        {
            if (viewModel == null)
                throw new ArgumentNullException(nameof(viewModel));

            this.viewModel = viewModel;
            this.tickProvider = tickProvider;

            BindingContext.DataInstance = viewModel;

            transform.localPosition = viewModel.LocalPosition;
            ApplyMaxSize();
            ApplyMeshColor();
            
            ApplyIsVisible(this.viewModel.IsVisible);

            this.viewModel.OnBindingUpdate += OnBindingUpdate;

            this.tickProvider.RegisterForTick(new Tick(UpdateAnnotation));
        }

        public override IAnnotationViewModel AnnotationViewModel => viewModel;

        public void Update()
        {
            if (transform.hasChanged)
            {
                // Each tick rescales the transform, which sets hasChanged, so while the pulse runs
                // the position is written back every frame.
                viewModel.LocalPosition = transform.localPosition;
                transform.hasChanged = false;
            }
        }

        private void UpdateAnnotation(float timeDelta)
        {
            UpdateChildSphereAnimation(timeDelta);
        }

        private void UpdateChildSphereAnimation(float timeDelta)
        {
            // Time is accumulated before the null check, so it keeps counting after CleanUp.
            elapsedTime += timeDelta;

            if (viewModel == null)
                return;

            // The ratio climbs from 0 toward 1 and wraps every Duration seconds. With Duration 2
            // and elapsedTime 3, ratio = (3 % 2) / 2 = 0.5, so the scale is half of MaxSize.
            float ratio = (elapsedTime % Duration) / Duration;

            transform.localScale = Vector3.one * viewModel.MaxSize * ratio;
        }

        private void ApplyMaxSize()
        {
            if (viewModel == null)
                return;

            // The collider radius is half of MaxSize, which treats MaxSize as the sphere's
            // diameter.
            SphereCollider.radius = viewModel.MaxSize / 2;
            // Shows full size right away; the next tick replaces it with the pulse scale.
            transform.localScale = Vector3.one * viewModel.MaxSize;
        }

        private void ApplyMeshColor()
        {
            if (viewModel == null)
                return;

            SphereMeshRenderer.material.color = viewModel.Color;
        }

        private void OnBindingUpdate(ObservableMessage obj)
        {
            if (obj.Name == nameof(HighlightAnnotationViewModel.LocalPosition))
                transform.localPosition = obj.CastValue<Vector3>();

            if (obj.Name == nameof(HighlightAnnotationViewModel.MaxSize))
                ApplyMaxSize();

            if (obj.Name == nameof(HighlightAnnotationViewModel.Color))
                ApplyMeshColor();

            if (obj.Name == nameof(HighlightAnnotationViewModel.IsVisible))
                ApplyIsVisible(viewModel.IsVisible);
        }

        public override void CleanUp()
        {
            base.CleanUp();

            viewModel.OnBindingUpdate -= OnBindingUpdate;
            tickProvider.UnregisterTick(new Tick(UpdateAnnotation));
            // Cleared so that any tick still delivered after cleanup returns early in the
            // animation and the other helpers.
            viewModel = null;
        }
    }
}
