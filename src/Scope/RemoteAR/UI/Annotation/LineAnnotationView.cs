/*
 * Line annotation component that draws the view model's points with a LineRenderer in local space.
 * Setup applies width, colour, visibility and points before binding and subscribing. Binding
 * messages carry the new value, which goes through the same setters. CleanUp destroys the object
 * and unsubscribes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Foundation.Databinding;
using UnityEngine;
using Scope.Core;
using Scope.Core.UI;

namespace Scope.RemoteAR.UI.Annotation
{
    [UIControl(typeof(ILineAnnotationView), typeof(GenericViewBuilder<LineAnnotationView>), null)]
    public class LineAnnotationView : AnnotationView, ILineAnnotationView
    {
        [SerializeField] private BindingContext BindingContext;

        [SerializeField] private LineRenderer LineRenderer;

        private LineAnnotationViewModel viewModel;

        public override IAnnotationViewModel AnnotationViewModel => viewModel;

        public void Setup(LineAnnotationViewModel viewModel)
        {
            if (viewModel == null)
                throw new ArgumentNullException(nameof(viewModel));

            this.viewModel = viewModel;

            // Positions are kept in local space, so the line moves with this object. SetPositions
            // converts incoming world points to match.
            LineRenderer.useWorldSpace = false;

            SetWidth(viewModel.Width);
            SetLineColor(viewModel.Color);
            ApplyIsVisible(this.viewModel.IsVisible);
            SetPositions(viewModel.Points);

            BindingContext.DataInstance = viewModel;

            this.viewModel.OnBindingUpdate += OnBindingUpdate;
        }

        public override void CleanUp()
        {
            base.CleanUp();

            viewModel.OnBindingUpdate -= OnBindingUpdate;
        }

        private void OnBindingUpdate(ObservableMessage obj)
        {
            if (obj.Name == nameof(LineAnnotationViewModel.Points))
                SetPositions(obj.CastValue<IEnumerable<Vector3>>());

            if (obj.Name == nameof(LineAnnotationViewModel.Color))
                SetLineColor(obj.CastValue<Color>());

            if (obj.Name == nameof(LineAnnotationViewModel.Width))
                SetWidth(obj.CastValue<float>());

            if (obj.Name == nameof(LineAnnotationViewModel.IsVisible))
                ApplyIsVisible(viewModel.IsVisible);
        }

        private void SetPositions(IEnumerable<Vector3> newPoints)
        {
            // Points at or near the origin are dropped, and each remaining point is converted from
            // world space to the renderer's local space. For example, (0,0,0), (1,0,0) and (1,1,0)
            // leave two points.
            var goodPoints = newPoints
                .Where(pt => !Mathf.Approximately(pt.x, 0)
                             || !Mathf.Approximately(pt.y, 0)
                             || !Mathf.Approximately(pt.z, 0))
                .Select(pt => LineRenderer.transform.InverseTransformPoint(pt))
                .ToArray();

            LineRenderer.positionCount = goodPoints.Length;
            LineRenderer.SetPositions(goodPoints);

            // A line needs at least two points, so with zero or one remaining point the renderer
            // is switched off.
            LineRenderer.enabled = LineRenderer.positionCount >= 2;
        }

        public void SetWidth(float drawThickness)
        {
            // Requires a parent transform. Thickness scales with the parent's x scale and is
            // divided by 100: a width of 5 under a parent scaled 2 gives 2 * 5 / 100 = 0.1.
            var scaleAdjustedDrawThickness = transform.parent.transform.localScale.x * drawThickness;
            var thickness = scaleAdjustedDrawThickness / 100.0f;

            LineRenderer.startWidth = thickness;
            LineRenderer.endWidth = thickness;
        }

        public void SetLineColor(Color color)
        {
            LineRenderer.startColor = color;
            LineRenderer.endColor = color;
        }
    }
}
