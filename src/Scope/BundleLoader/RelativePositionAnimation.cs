/*
 * Moves the transform by a share of TranslationAmount on each call, adding to its current position
 * instead of setting one.
 */
using System;
using Scope.Core;
using UnityEngine;

namespace Scope.BundleLoader
{
    public class RelativePositionAnimation : ScopeAnimation
    {
        private readonly ContentTransformProvider contentTransformProvider;

        public Vector3 TranslationAmount { get; set; }
        public bool TranslateInLocalSpace { get; set; }

        public RelativePositionAnimation(ContentTransformProvider contentTransformProvider)
        {
            this.contentTransformProvider =
                contentTransformProvider ?? throw new ArgumentNullException(nameof(contentTransformProvider));
        }

        protected override void PerformAnimation(float factor, float time)
        {
            if (TranslateInLocalSpace)
            {
                // Scaling by the parent's world scale makes the amount count in parent-space
                // units. For example, parent scale (2,1,1) with amount (1,0,0) at factor 0.5 moves
                // one world unit along local X.
                var gltfParentScale = Vector3.Scale(transform.parent.lossyScale, TranslationAmount);
                transform.Translate(factor * gltfParentScale, Space.Self);
            }
            else
            {
                var contentTransform = contentTransformProvider.Invoke();
                // A content transform converts the amount from its space, rotation and scale
                // included, into world space. When the provider gives null, the amount is used as
                // a world vector.
                Vector3 translation = contentTransform?.TransformVector(TranslationAmount) ?? TranslationAmount;
                transform.position += factor * translation;
            }
        }

        public override int Priority => 1;
    }
}
