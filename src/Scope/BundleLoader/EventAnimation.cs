/*
 * Turns timeline time into one-shot events. A per-instance timer detects when time crosses
 * StartTime or wraps back, and a reset advisor shared by all instances decides when to restore
 * initial state after a loop. Subclasses supply SetupInitialState and InvokeEvent.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Scope.BundleLoader
{
    internal class EventAnimationTimer
    {
        /// <summary>
        /// Starts at the lowest float, so the first Update never counts as a loop, and it fires if
        /// time is already at or past startTime.
        /// </summary>
        private float lastTime = -3.4028235E+38f;

        private readonly float startTime;
        public bool LoopedFrame;
        public bool TriggerFrame;

        public EventAnimationTimer(float startTime)
        {
            this.startTime = startTime;
        }

        public void Update(float time)
        {
            LoopedFrame = time < lastTime;
            // Fires when time reaches startTime from below, or again after a wrap: with startTime
            // 2, times 1.9 then 2.1 fire, while 2.1 then 2.2 do not.
            TriggerFrame = time >= startTime && (lastTime < startTime || LoopedFrame);
            lastTime = time;
        }
    }

    internal class EventAnimationResetAdvisor
    {
        public bool ShouldResetState = false;

        private readonly Dictionary<GameObject, bool> alreadyAdvisedThisFrame = new Dictionary<GameObject, bool>();
        /// <summary>
        /// Per GameObject, only the first looped report since a non-looped one sets
        /// ShouldResetState, so event animations sharing an object reset once per loop.
        /// </summary>
        public void Update(bool loopedFrame, GameObject gameObject)
        {
            ShouldResetState = false;

            if (loopedFrame)
            {
                alreadyAdvisedThisFrame.TryGetValue(gameObject, out bool alreadyAdvised);
                if (!alreadyAdvised)
                {
                    ShouldResetState = true;
                    alreadyAdvisedThisFrame[gameObject] = true;
                }
            }
            else
            {
                alreadyAdvisedThisFrame[gameObject] = false;
            }
        }
    }

    public abstract class EventAnimation : ScopeAnimation
    {
        private EventAnimationTimer _timer;

        private static readonly EventAnimationResetAdvisor resetAdvisor = new EventAnimationResetAdvisor();

        /// <summary>
        /// Built on first use, so StartTime is read at that point and later changes to it do not
        /// reach the timer.
        /// </summary>
        private EventAnimationTimer Timer => _timer ?? (_timer = new EventAnimationTimer(StartTime));

        protected override void PerformAnimation(float factor, float time)
        {
            Timer.Update(time);
            resetAdvisor.Update(Timer.LoopedFrame, gameObject);

            if (resetAdvisor.ShouldResetState)
            {
                SetupInitialState();
            }

            if (Timer.TriggerFrame)
            {
                InvokeEvent();
            }
        }

        protected abstract void SetupInitialState();

        protected abstract void InvokeEvent();

        public override int Priority => 1;
    }
}
