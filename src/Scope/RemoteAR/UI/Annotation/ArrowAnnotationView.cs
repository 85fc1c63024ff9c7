/*
 * Arrow annotation component that mirrors an ArrowAnnotationViewModel in both directions. Setup
 * binds the view model, copies its position and scale onto the transform, starts camera facing
 * through LookAtCamera, and applies colour and visibility. It then subscribes to binding updates,
 * which route each changed property to the transform, the material or the active state. Each
 * frame, Update pushes any transform change back into the view model's position. CleanUp destroys
 * the object, stops camera facing and unsubscribes.
 */
using System;
using Foundation.Databinding;
using UnityEngine;
using Scope.Core;
using Scope.Core.UI;

namespace Scope.RemoteAR.UI.Annotation
{
    [UIControl(typeof(IArrowAnnotationView), typeof(GenericViewBuilder<ArrowAnnotationView>), null)]
    public class ArrowAnnotationView : AnnotationView, IArrowAnnotationView
    {
        [SerializeField] private LookAtCamera LookAtCamera;

        [SerializeField] private GameObject SelectedVisualization;

        [SerializeField] private MeshRenderer ArrowMeshRenderer;

        [SerializeField] private BindingContext BindingContext;

        protected ArrowAnnotationViewModel viewModel;

        private IActiveCameraProvider activeCameraProvider;

        public virtual void Setup(
            ArrowAnnotationViewModel viewModel,
            IActiveCameraProvider activeCameraProvider,
            ITickProvider tickProvider)
        {
            // A null view model or camera provider throws before any state is touched;
            // tickProvider is passed on without a check.
            if (viewModel == null)
                throw new ArgumentNullException(nameof(viewModel));

            if (activeCameraProvider == null)
                throw new ArgumentNullException(nameof(activeCameraProvider));

            this.viewModel = viewModel;
            this.activeCameraProvider = activeCameraProvider;

            BindingContext.DataInstance = viewModel;

            transform.localPosition = viewModel.LocalPosition;
            transform.localScale = viewModel.LocalScale;

            LookAtCamera.Setup(activeCameraProvider, tickProvider);
            ApplyMeshColor();
            ApplyIsVisible(this.viewModel.IsVisible);

            // The subscription comes last, so the initial values above are applied directly rather
            // than through the event.
            this.viewModel.OnBindingUpdate += OnBindingUpdate;
        }

        public override IAnnotationViewModel AnnotationViewModel => viewModel;

        public void Update()
        {
            // hasChanged is reset after copying, so one move is written once. Positions set in
            // Setup or OnBindingUpdate also set hasChanged, so they are written back on the next
            // frame.
            if (transform.hasChanged)
            {
                viewModel.LocalPosition = transform.localPosition;
                transform.hasChanged = false;
            }
        }

        public override void CleanUp()
        {
            base.CleanUp();

            LookAtCamera.CleanUp();

            viewModel.OnBindingUpdate -= OnBindingUpdate;
        }

        private void OnBindingUpdate(ObservableMessage obj)
        {
            if (obj.Name == nameof(ArrowAnnotationViewModel.LocalPosition))
                transform.localPosition = obj.CastValue<Vector3>();

            if (obj.Name == nameof(ArrowAnnotationViewModel.LocalScale))
                transform.localScale = obj.CastValue<Vector3>();

            if (obj.Name == nameof(ArrowAnnotationViewModel.Color))
                ApplyMeshColor();

            if (obj.Name == nameof(ArrowAnnotationViewModel.IsVisible))
                ApplyIsVisible(viewModel.IsVisible);
        }

        private void ApplyMeshColor()
        {
            // Reading material gives this renderer its own material instance, so the colour change
            // affects only this arrow.
            ArrowMeshRenderer.material.color = viewModel.Color;
        }
    }
}
