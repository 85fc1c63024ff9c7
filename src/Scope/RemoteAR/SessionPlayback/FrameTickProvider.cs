/*
 * Drives registered tick callbacks with a fixed time step instead of wall-clock time.
 * StartFrameTimer sets the rate and zeroes the counter. Each MoveToNextFrame then advances the
 * counter and calls every tick method, then every late tick method, with a delta of one over the
 * frame rate.
 */
using System.Collections.Generic;
using UnityEngine;
using Scope.Core;

namespace Scope.RemoteAR.SessionPlayback
{
    public class FrameTickProvider : ITickProvider
    {
        /// <summary>
        /// Collection of all un-pause udpate methods registered
        /// </summary>
        List<Tick> mTickMethods = new List<Tick>();

        /// <summary>
        /// Collection of all `un-paused` late update methods registered
        /// </summary>
        List<Tick> mLateTickMethods = new List<Tick>();

        int frameRate;
        public ulong CurrentFrameCount { get; private set; }

        /// <summary>
        /// A non-positive frame rate gives a zero delta instead of a division by zero; a rate of 30
        /// gives about 0.0333.
        /// </summary>
        float TimeDelta => frameRate <= 0 ? 0 : 1f / frameRate;
        private void UpdateFrame()
        {
            mTickMethods.ForEach(tickMethod => tickMethod.Invoke(TimeDelta));
            mLateTickMethods.ForEach(lateTickMethod => lateTickMethod.Invoke(TimeDelta));
        }

        #region ITickProvider

        /// <summary>
        /// Duplicates are allowed and are then called once per registration; unregistering removes
        /// a single occurrence.
        /// </summary>
        public void RegisterForTick(Tick tickMethod)
        {
            mTickMethods.Add(tickMethod);
        }

        public void UnregisterTick(Tick tickMethod)
        {
            mTickMethods.Remove(tickMethod);
        }

        public void RegisterForLateTick(Tick lateTickMethod)
        {
            mLateTickMethods.Add(lateTickMethod);
        }

        public void UnregisterLateTick(Tick lateTickMethod)
        {
            mLateTickMethods.Remove(lateTickMethod);
        }

        public void StartFrameTimer(int frameRate)
        {
            this.frameRate = frameRate;
            CurrentFrameCount = 0;
        }

        /// <summary>
        /// Frame count times delta, so 90 frames at 30 fps gives 3 seconds. Returns 0 when the rate
        /// is not positive.
        /// </summary>
        public float GetFrameTime()
        {
            return CurrentFrameCount * TimeDelta;
        }

        public void MoveToNextFrame()
        {
            CurrentFrameCount++;
            UpdateFrame();
        }

        #endregion
    }
}
