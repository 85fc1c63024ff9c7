/*
 * Speech bubble annotation component: a text field that faces along the camera view and scales
 * with camera distance, so its on-screen size stays roughly constant. Setup binds the view model
 * and records the starting scale and the inverse of the parent's world scale. It then places the
 * bubble, and either focuses the text field and hooks end-of-edit, or makes it read-only. Each
 * LateUpdate writes transform changes back to the view model and reapplies scale and rotation.
 * Binding updates move the bubble or toggle visibility. CleanUp destroys the object and removes
 * both subscriptions.
 */
using System;
using Foundation.Databinding;
using UnityEngine;
using Scope.Core;
using Scope.Core.UI;
using TMPro;
using UnityEngine.UI;

namespace Scope.RemoteAR.UI.Annotation
{
    [UIControl(typeof(ISpeechBubbleAnnotationView), typeof(GenericViewBuilder<SpeechBubbleAnnotationView>), null)]
    [RequireComponent(typeof(RectTransform))]
    public class SpeechBubbleAnnotationView : AnnotationView, ISpeechBubbleAnnotationView
    {
        [SerializeField] private BindingContext BindingContext;

        [SerializeField] private TMP_InputField text;

        private IActiveCameraProvider activeCameraProvider;

        private IScreenScaleFactor screenScale;

        private Vector3 originalScale;

        private Vector3 inverseParentScale;

        private SpeechBubbleAnnotationViewModel viewModel;

        public override IAnnotationViewModel AnnotationViewModel => viewModel;

        /// <summary>
        /// LateUpdate runs after every Update call of the frame, so scale and rotation use the
        /// camera pose as it stands after that pass.
        /// </summary>
        private void LateUpdate()
        {
            if (transform.hasChanged)
            {
                // SetScale and SetRotation below set the transform again and so set hasChanged,
                // which means the position is written back on every frame.
                viewModel.LocalPosition = transform.localPosition;
                transform.hasChanged = false;
            }

            SetScale();
            SetRotation();
        }

        public void Setup(
            SpeechBubbleAnnotationViewModel viewModel,
            IActiveCameraProvider activeCameraProvider,
            IScreenScaleFactor screenScale,
            bool canEdit
            )
        {
            this.viewModel = viewModel ?? throw new ArgumentNullException(nameof(viewModel));
            this.activeCameraProvider = activeCameraProvider ?? throw new ArgumentNullException(nameof(activeCameraProvider));
            this.screenScale = screenScale ?? throw new ArgumentNullException(nameof(screenScale));

            BindingContext.DataInstance = viewModel;

            this.viewModel.OnBindingUpdate += OnBindingUpdate;

            originalScale = transform.localScale;
            // The parent's world scale is captured once, here. A parent lossy scale of (2,2,2)
            // gives (0.5,0.5,0.5), which cancels the parent's scaling in SetScale.
            inverseParentScale = new Vector3(1 / transform.parent.transform.lossyScale.x, 1 / transform.parent.transform.lossyScale.y, 1 / transform.parent.transform.lossyScale.z);

            transform.localPosition = viewModel.LocalPosition;

            if (canEdit)
            {
                // Editable bubbles get focus at once. Ending the edit calls the view model's
                // OnFinishedEditing, which deletes the annotation when its text is empty.
                text.ActivateInputField();
                text.onEndEdit.AddListener(FinishEditing);
            }
            else
                text.interactable = false;

            SetScale();
            SetRotation();
        }

        public override void CleanUp()
        {
            base.CleanUp();

            viewModel.OnBindingUpdate -= OnBindingUpdate;
            text.onEndEdit.RemoveListener(FinishEditing);
        }

        private void OnBindingUpdate(ObservableMessage obj)
        {
            if(obj.Name == nameof(SpeechBubbleAnnotationViewModel.LocalPosition))
            {
                // Reads the position from the view model instead of the message. Scale and
                // rotation are redone because the distance to the camera has changed.
                transform.localPosition = (viewModel.LocalPosition);
                SetScale();
                SetRotation();
                return;
            }

            if (obj.Name == nameof(SpeechBubbleAnnotationViewModel.IsVisible))
                ApplyIsVisible(viewModel.IsVisible);
        }

        private void SetScale()
        {
            var distanceToSpeechBubble = (transform.position - activeCameraProvider.ActiveCamera.transform.position).magnitude;

            // Per axis: scale = original * screen factor * inverse parent scale * distance. With
            // original 1, factor 1.5, parent scale 2 (inverse 0.5) and distance 4, that is 1 * 1.5
            // * 0.5 * 4 = 3.
            transform.localScale = Vector3.Scale(originalScale * screenScale.GetScaleFactor(), inverseParentScale * distanceToSpeechBubble);
        }

        private void SetRotation()
        {
            var currentCamera = activeCameraProvider.ActiveCamera;
            // Faces along the camera's forward direction, so the text reads correctly
            // instead of mirrored, and stays upright with the camera.
            transform.rotation = Quaternion.LookRotation(currentCamera.transform.forward, currentCamera.transform.up);
        }

        private void FinishEditing(string str)
        {
            viewModel.OnFinishedEditing();
        }
    }
}
