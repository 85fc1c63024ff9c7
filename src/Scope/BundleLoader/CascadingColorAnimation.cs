/*
 * Animates the color of assets under the channel's asset toward Color. On the first frame it
 * collects a color strategy from each asset in the subtree that offers one. Every frame it then
 * drives a private timer and resets colors when playback time jumps backwards. It also records
 * start colors once and lerps all strategies by the factor, optionally reshaped into a pulse.
 */
using System;
using System.Collections.Generic;
using Scope.Core;
using UnityEngine;

namespace Scope.BundleLoader
{
    public class CascadingColorAnimation : ScopeAnimation
    {
        public Color Color { get; set; }
        public bool IsPulseAnimation { get; set; }

        private readonly List<IColorAnimationStrategy> colorAnimationStrategies = new List<IColorAnimationStrategy>();
        private AnimationTimer timer;
        private bool hasStrategies;
        private bool sourceColorsRecorded;
        private readonly ITimeProvider timeProvider;

        /// <summary>
        /// Built on first use from StartTime and Duration as they are at that moment; later changes
        /// to either are not seen by the timer.
        /// </summary>
        private AnimationTimer Timer =>
            timer ?? (timer = new AnimationTimer(StartTime, Duration));

        public CascadingColorAnimation(ITimeProvider timeProvider)
        {
            this.timeProvider = timeProvider ?? throw new ArgumentNullException(nameof(timeProvider));
        }

        protected override void PerformAnimation(float factor, float time)
        {
            if (!hasStrategies)
                MakeColorAnimationStrategies();

            Timer.Update(time);

            if (Timer.LoopedFrame)
                ResetInitialColors();

            if (Timer.Animating)
            {
                // Start colors are recorded once per instance; after a loop the strategies are
                // reset instead of re-recorded.
                if (!sourceColorsRecorded)
                    RecordLerpSourceColors();

                if (IsPulseAnimation)
                    factor = Pulse(factor);

                LerpColors(factor);
            }
        }

        private void RecordLerpSourceColors()
        {
            foreach (var strategy in colorAnimationStrategies)
                strategy.RecordLerpSourceColors();

            sourceColorsRecorded = true;
        }

        private void ResetInitialColors()
        {
            foreach (var strategy in colorAnimationStrategies)
                strategy.ResetInitialColors();
        }

        private void LerpColors(float factor)
        {
            foreach (var strategy in colorAnimationStrategies)
                strategy.LerpColors(Color, factor);
        }

        private void MakeColorAnimationStrategies()
        {
            foreach (ScopeAsset child in channel.scopeAsset.AllAssetsInSubtree)
            {
                if (child.TryMakeColorAnimationStrategy(timeProvider, out var strategy))
                    colorAnimationStrategies.Add(strategy);
            }
            // Set even when no strategy was found, so the subtree is scanned only once.
            hasStrategies = true;
        }

        private static float Pulse(float t)
        {
            // Maps 0..1 to a triangle: 0.25 gives 0.5, 0.5 gives 1, 0.75 gives 0.5 and 1 gives 0.
            if (t < 0.5)
                return t * 2;
            else
                return (1 - t) * 2;
        }

        public override int Priority => 1;

        private class AnimationTimer
        {
            private bool hasEndTimePassed;
            private const float INITIAL_TIME = float.MinValue;
            private float lastTime = INITIAL_TIME;
            private readonly float startTime;
            private readonly float endTime;
            public bool LoopedFrame { get; private set; }
            public bool Animating { get; private set; }

            public AnimationTimer(float startTime, float duration)
            {
                this.startTime = startTime;
                endTime = startTime + duration;
            }

            public void Update(float time)
            {
                // A time smaller than the previous one counts as playback restarting. The first
                // call never counts as a loop because lastTime starts at float.MinValue.
                LoopedFrame = time < lastTime;

                if (LoopedFrame)
                    hasEndTimePassed = false;

                // hasEndTimePassed is updated after Animating, so the first frame at or past the
                // end still animates once. For example, with start 1 and duration 2, time 3
                // animates and time 3.5 does not.
                Animating = time >= startTime && !hasEndTimePassed;
                hasEndTimePassed |= time >= endTime;

                lastTime = time;
            }
        }
    }
}
