/*
 * Drives a video controller from timeline time rather than an interpolation factor. Playback
 * starts on the first frame inside the animation's window, and it stops on the first frame past
 * the end or after time jumps backward.
 */
using UnityEngine;

namespace Scope.BundleLoader
{
    public class VideoPlaybackAnimation : ScopeAnimation
    {
        public IVideoPlaybackController VideoController { get; set; }
        public float Volume { get; set; }
        
        protected override void PerformAnimation(float factor, float time)
        {
            Timer.Update(time);

            // Stopping on the first frame as well means a restart always begins from a stopped
            // controller.
            if (Timer.FrameAfterLast || Timer.FirstFrame)
            {
                VideoController.Stop();
            }

            if (Timer.FirstFrame)
            {
                VideoController.Play();
                VideoController.SetVolume(Volume);
            }
        }
        
        private AnimationTimer timer;

        /// <summary>
        /// Created on first use from StartTime and Duration, so changes to either after the first
        /// frame are not seen.
        /// </summary>
        private AnimationTimer Timer => timer ?? (timer = new AnimationTimer(StartTime, Duration));
        
        private class AnimationTimer
        {
            public bool FirstFrame { get; private set; }

            public bool FrameAfterLast { get; private set; }

            private float lastTime = float.MinValue;
            private bool hasEndTimePassed;
            private bool loopedFrame;
            private readonly float startTime;
            private readonly float endTime;

            public AnimationTimer(float startTime, float duration)
            {
                this.startTime = startTime;
                endTime = startTime + duration;
            }
            
            /// <summary>
            /// With start 2 and duration 3, times 1, 2.5, 5.5, 6 give FirstFrame at 2.5 and
            /// FrameAfterLast at 5.5 only. A jump back from 4 to 3 sets both, so the video stops
            /// and restarts. A jump from 6 to 0.5 sets neither, since the end had already been
            /// handled.
            /// </summary>
            public void Update(float time)
            {
                loopedFrame = time < lastTime;
                FirstFrame = time >= startTime && (lastTime < startTime || loopedFrame);
                FrameAfterLast = (time > endTime || loopedFrame) && !hasEndTimePassed;
                hasEndTimePassed = time > endTime;
                lastTime = time;
            }
        }
    }
}
