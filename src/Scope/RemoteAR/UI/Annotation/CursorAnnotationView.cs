/*
 * Cursor annotation component that places a sprite with a fading trail at the view model's world
 * position and tints both with the view model's colour. Setup positions the object, configures and
 * colours the trail, clears it, then subscribes so later position and colour changes are applied.
 * CleanUp destroys the object and unsubscribes.
 */
using Foundation.Databinding;
using UnityEngine;
using Scope.Core;
using Scope.Core.UI;

namespace Scope.RemoteAR.UI.Annotation
{
    [UIControl(typeof(ICursorAnnotationView), typeof(GenericViewBuilder<CursorAnnotationView>), null)]
    public class CursorAnnotationView : AnnotationView, ICursorAnnotationView
    {
        [SerializeField] private TrailRenderer TrailRenderer;

        [SerializeField] private SpriteRenderer SpriteRenderer;

        /// <summary>
        /// Trail lifetime in seconds: each trail point fades out 0.25 s after it is laid down.
        /// </summary>
        public const float TIMETOEXIST = .25f;
        public const float CURSORRENDERDISTANCE = 1f;
        
        protected CursorAnnotationViewModel viewModel;

        public override IAnnotationViewModel AnnotationViewModel => viewModel;

        public void Setup(CursorAnnotationViewModel viewModel)
        {
            this.viewModel = viewModel;

            ApplyWorldPosition();
            ConfigureTrailRenderer();
            ApplyColor();
            // Clearing after the first positioning drops any points already recorded, so the trail
            // starts at the initial position.
            TrailRenderer.Clear();
            SpriteRenderer.color = viewModel.Color;

            viewModel.OnBindingUpdate += OnBindingUpdate;
        }

        private void ConfigureTrailRenderer()
        {
            TrailRenderer.time = TIMETOEXIST;
            // Width tapers from 0.01 at the newest point to 0.0001 at the oldest.
            TrailRenderer.startWidth = .01f;
            TrailRenderer.endWidth = .0001f;
        }

        private void ApplyColor()
        {
            ApplyColortoTrailRendnerer();
            ApplyColorToSpriteRenderer();
        }

        private void ApplyColorToSpriteRenderer()
        {
            SpriteRenderer.color = viewModel.Color;
        }

        private void ApplyColortoTrailRendnerer()
        {
            var trailColor = viewModel.Color;
            // Colour keys and alpha keys sit at 0 and 1 with equal values, so the trail is one
            // solid, fully opaque colour. The alpha of the view model's colour is not used for the
            // trail.
            const float trailStyleAlpha = 1f;

            var gradient = new Gradient();

            gradient.SetKeys(
                new GradientColorKey[] {new GradientColorKey(trailColor, 0.0f), new GradientColorKey(trailColor, 1.0f)},
                new GradientAlphaKey[] {new GradientAlphaKey(trailStyleAlpha, 0.0f), new GradientAlphaKey(trailStyleAlpha, 1.0f)}
            );

            TrailRenderer.colorGradient = gradient;
        }

        private void ApplyWorldPosition()
        {
            transform.position = viewModel.WorldPosition;
            // Re-enabled on every position update.
            TrailRenderer.enabled = true;
        }

        private void OnBindingUpdate(ObservableMessage obj)
        {
            if (obj.Name == nameof(CursorAnnotationViewModel.WorldPosition))
                ApplyWorldPosition();

            // A colour change retints both the trail gradient and the sprite.
            if (obj.Name == nameof(CursorAnnotationViewModel.Color))
                ApplyColor();
        }

        public override void CleanUp()
        {
            base.CleanUp();

            viewModel.OnBindingUpdate -= OnBindingUpdate;
        }
    }
}
