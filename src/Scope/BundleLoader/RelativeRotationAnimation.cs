/*
 * Rotates the object about an axis, adding the lerped angle on each call. The axis and optional
 * pivot are given either in the object's local space or in the content space from the provider.
 * When the provider returns null, content space is taken as world space.
 */
namespace Scope.BundleLoader
{
    using UnityEngine;
    using System;

    public class RelativeRotationAnimation : ScopeAnimation
    {
        readonly ContentTransformProvider contentTransformProvider;

        Vector3 animationIterationAxis;

        public Vector3 Axis { get; set; }
        public bool AxisInLocalSpace { get; set; }
        public float Angle { get; set; }

        public Vector3? Pivot { get; set; }

        public RelativeRotationAnimation(ContentTransformProvider contentTransformProvider)
        {
            this.contentTransformProvider = contentTransformProvider ?? throw new ArgumentNullException(nameof(contentTransformProvider));
        }

        protected override void PerformAnimation(float factor, float time)
        {
            var contentTransform = contentTransformProvider();
            // TransformVector applies scale as well as rotation, so the axis length follows the
            // object's or the content's scale.
            var worldVectorToRotateAround = AxisInLocalSpace ? transform.TransformVector(Axis) : ARContentVectorToWorldVector(Axis, contentTransform);

            // The stored axis is replaced only when it moves by at least 1e-6 in squared length,
            // so tiny changes in the computed axis are ignored.
            if (Vector3.SqrMagnitude(worldVectorToRotateAround - animationIterationAxis) >= 1e-6)
            {
                animationIterationAxis = worldVectorToRotateAround;
            }

            var pointToRotateAround = Pivot.HasValue
                ? ARContentPointToWorldPoint(Pivot.Value, contentTransform)
                : transform.position;

            // Mathf.Lerp clamps factor to 0..1: with Angle 90 and factor 0.25, this call turns the
            // object 22.5 degrees about the pivot.
            transform.RotateAround(pointToRotateAround, animationIterationAxis, Mathf.Lerp(0, Angle, factor));
        }

        Vector3 ARContentVectorToWorldVector(Vector3 vector, Transform contentTransform)
        {
            return (contentTransform == null) ? vector : contentTransform.TransformVector(vector);
        }

        Vector3 ARContentPointToWorldPoint(Vector3 point, Transform contentTransform)
        {
            return (contentTransform == null) ? point : contentTransform.TransformPoint(point);
        }

        public override int Priority => 1;
    }
}
