/*
 * Opacity change with a reversed curve, so the factor falls from 1 to 0 over the animation.
 */
using Scope.Publishing;
using UnityEngine;

namespace Scope
{
    [WorkLinkPublishIncludeSuperClass]
    public class FadeInAnimation :OpacityAnimation
    {
        protected override void Init()
        {
            PlaybackCurve = AnimationCurve.Linear(0f, 1f, 1f, 0f);
            Name = "Fade In";
        }

        protected override void PerformAnimation(float factor, float time)
        {
            float alpha = channel.scopeAsset.Alpha;
            // A fully transparent asset is blended from 1 instead; with TargetAlpha 0 and factor
            // 0.25 the result is 0.75.
            if (channel.scopeAsset.Alpha == 0)
            {
                alpha = 1;
            } 
            float newAlpha = Mathf.Lerp(alpha, TargetAlpha, factor);
            channel.scopeAsset.SetAlphaCascading(newAlpha);
        }
    }
}
