/*
 * Opacity change under its own name, using the same rising linear curve as OpacityAnimation.
 */
using Scope.Publishing;
using UnityEngine;

namespace Scope
{
    [WorkLinkPublishIncludeSuperClass]
    public class FadeOutAnimation :OpacityAnimation
    {
        protected override void Init()
        {
            PlaybackCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f);
            Name = "Fade Out";
        }
    }
}
