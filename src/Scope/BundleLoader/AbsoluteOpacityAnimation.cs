using UnityEngine;

namespace Scope.BundleLoader
{
    /// <summary>
    /// A scope animation which overrides an opacity parameter value at an absolute interval.  No interpolation applied between values.
    /// </summary>
    public class AbsoluteOpacityAnimation : AbsoluteAnimation
    {
        private bool hasClonedSharedMaterials = false;
        
        /// <summary>
        /// The opacity value at which the animation will be applied
        /// </summary>
        public float StartValue { get; set; }
        
        /// <summary>
        /// The opacity value which will persist after this animation's StartTime
        /// </summary>
        public float EndValue { get; set; }
        
        /// <summary>
        /// <see cref="AbsoluteAnimation.ApplyAbsoluteAnimation(float)"/>
        /// </summary>
        protected override void ApplyAbsoluteAnimation(float factor)
        {
            // Shared materials are cloned once, on the first apply, before alpha is set on the
            // subtree.
            if (!hasClonedSharedMaterials)
            {
                CloneSharedMaterials();
            }
            // With StartValue 0 and EndValue 1, a factor of 0.25 gives an opacity of 0.25.
            var value = Mathf.Lerp(StartValue, EndValue, factor);
            channel.scopeAsset.SetAlphaCascading(value);
        }
        
        private void CloneSharedMaterials()
        {
            foreach (var asset in channel.scopeAsset.AllAssetsInSubtree)
            {
                asset.CloneSharedMaterials();
            }

            // The flag is set only after every asset in the subtree has cloned, so a throw
            // part-way means the cloning runs again on the next apply.
            hasClonedSharedMaterials = true;
        }

        /// <summary>
        /// <see cref="ScopeAnimation.Priority"/>
        /// </summary>
        public override int Priority => 1;
    }
}
