/*
 * Toggles a video controller between playing and paused whenever the selectable is selected,
 * whether or not the base selection callback runs.
 */
using UnityEngine;

namespace Scope.BundleLoader
{
    public class VideoPlaybackControllerSelectable : Selectable
    {
        public IVideoPlaybackController Controller { get; set; }

        public override void OnSelected()
        {
            base.OnSelected();
            TryTogglePlayPause();
        }
        
        public override void OnSelectedNoCallback()
        {
            TryTogglePlayPause();
        }

        private void TryTogglePlayPause()
        {
            // With no controller assigned, selection does nothing beyond the base behaviour.
            if (Controller == null)
            {
                return;
            }

            if (Controller.IsPlaying)
            {
                Controller.Pause();
            }
            else
            {
                Controller.Play();
            }
        }
    }
}
