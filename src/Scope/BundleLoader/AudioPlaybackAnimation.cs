/*
 * Plays an audio controller while the animation time lies between StartTime and End, both ends
 * inclusive, and stops it outside that window.
 */
namespace Scope.BundleLoader
{
    public class AudioPlaybackAnimation : ScopeAnimation
    {

        public IAudioPlaybackController AudioSource { get; set; }

        protected override void PerformAnimation(float factor, float time)
        {
            // For example, with StartTime 2 and End 5, time 6 stops playback if it is playing, and
            // time 3 starts it if it is stopped.
            if (time < StartTime || time > End)
            {
                if (AudioSource.IsPlaying)
                {
                    AudioSource.Stop();
                }
            }
            
            if (time >= StartTime && time <= End && !AudioSource.IsPlaying)
            {
                AudioSource.Play();
            }
        }
    }
}
