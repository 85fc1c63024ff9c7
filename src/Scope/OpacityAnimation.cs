/*
 * Blends a channel asset's opacity toward a target value and applies it through SetAlphaCascading.
 */
using System;
using Scope.Publishing;
using UnityEngine;
using UnityEngine.UI;

namespace Scope
{
    [WorkLinkPublishIncludeSuperClass]
    public class OpacityAnimation : ScopeAnimation
    {

        [WorkLinkPublish]
        [SerializeField]
        [Range(0f, 1f)]
        private float alpha;
        public float TargetAlpha
        {
            get { return this.alpha; }
            set { this.alpha = value; }
        }

        protected override void Init()
        {
            PlaybackCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f);
            Name = "Opacity Change";
        }

        protected override void PerformAnimation(float factor, float time)
        {
            // Starts from the asset's current alpha each step; alpha 1, TargetAlpha 0 and factor
            // 0.25 give 0.75.
            float newAlpha = Mathf.Lerp(channel.scopeAsset.Alpha, TargetAlpha, factor);
            channel.scopeAsset.SetAlphaCascading(newAlpha);
        }
    }
}
