using UnityEngine;

namespace Scope.BundleLoader
{
    /// <summary>
    /// An <see cref="ScopeAnimation"/> which changes the state of an object by sampling an <see cref="AnimationClip"/>.
    /// </summary>
    public class ScopeAnimationClipAnimation : ScopeAnimation
    {
        /// <summary>
        /// Animation clip to sample.
        /// </summary>
        public AnimationClip Clip { get; set; }
        /// <summary>
        /// GameObject to animate.
        /// </summary>
        public GameObject ClipObject { get; set; }
        
        /// <summary>
        /// Perform animation by sampling the clip on the object at the matching time.
        /// </summary>
        /// <param name="factor">Time position in the animation from 0-1</param>
        /// <param name="time">Absolute time in seconds in the animation.</param>
        protected override void PerformAnimation(float factor, float time)
        {
            // The factor is scaled by the duration and clamped, so a factor over 1 samples the
            // last frame; the time parameter is not used.
            var absTime = Mathf.Clamp(factor * Duration, 0f, Duration);
            Clip.SampleAnimation(ClipObject, absTime);
        }
    }
}
