/*
 * Grows local scale by factor times ScaleAmount on each call, so factor 0.5 with ScaleAmount
 * (2,0,0) adds 1 to x.
 */
namespace Scope.BundleLoader
{
    using UnityEngine;

    public class RelativeScaleAnimation : ScopeAnimation
    {
        public Vector3 ScaleAmount { get; set; }

        protected override void PerformAnimation(float factor, float time)
        {
            transform.localScale += factor * ScaleAmount;
        }

        public override int Priority => 1;
    }
}
