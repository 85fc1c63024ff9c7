/*
 * Counts a duration down using the deltas passed in by an ITickProvider, and calls an action once
 * when the count reaches zero.
 */
using System;

namespace Scope.Core
{
    public class TickTimer
    {
        float timeRemaining;
        private readonly Action onFinish;
        private readonly ITickProvider tickProvider;

        public TickTimer(ITickProvider tickProvider, float duration, Action onFinish)
        {
            timeRemaining = duration;
            this.onFinish = onFinish ?? throw new ArgumentNullException("onFinish");
            this.tickProvider = tickProvider ?? throw new ArgumentNullException("tickProvider");
            // Registration happens in the constructor, so the countdown starts right away. Calling
            // Start after Stop resumes from the time that remains.
            Start();
        }

        public void Stop()
        {
            tickProvider.UnregisterTick(Tick);
        }

        public void Start()
        {
            tickProvider.RegisterForTick(Tick);
        }

        void Tick(float deltaTime)
        {
            // Example: a duration of 1.0 with ticks of 0.4 reaches -0.2 on the third tick, calls
            // onFinish on that tick, and then unregisters.
            timeRemaining -= deltaTime;
            if (timeRemaining <= 0)
            {
                onFinish();
                Stop();
            }
        }
    }
}
