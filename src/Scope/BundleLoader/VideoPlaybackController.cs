/*
 * Wraps one Unity VideoPlayer and its AudioSource behind play, pause, stop and volume calls, and
 * shows the decoded frames on a material. The constructor subscribes to the player's
 * prepare-completed event. When preparation finishes, a render texture matching the video size is
 * created and bound as the material's main texture, optionally flipped vertically, and then set as
 * the player's target. Play, Pause and Stop check the player's current state first, so a repeated
 * call does nothing.
 */
using UnityEngine;
using UnityEngine.Video;

namespace Scope.BundleLoader
{
    public class VideoPlaybackController : IVideoPlaybackController
    {
        private readonly Material material;
        private readonly bool videoMeshRequiresUVFlip;

        public VideoPlayer VideoPlayer { get; }
        public AudioSource AudioSource { get; }
        public bool IsPlaying => VideoPlayer.isPlaying;

        public VideoPlaybackController(VideoPlayer videoPlayer, AudioSource audioSource, Material material, bool videoMeshRequiresUVFlip, IScopeSDK scopeSDK)
        {
            if(videoPlayer == null)
            {
                throw new System.ArgumentNullException(nameof(videoPlayer));
            }
            if(audioSource == null)
            {
                throw new System.ArgumentNullException(nameof(audioSource));
            }
            if(material == null)
            {
                throw new System.ArgumentNullException(nameof(material));
            }

            VideoPlayer = videoPlayer;
            AudioSource = audioSource;
            this.material = material;
            this.videoMeshRequiresUVFlip = videoMeshRequiresUVFlip;

            // The texture setup waits for this event because it reads the size of the prepared
            // player's texture.
            videoPlayer.prepareCompleted += OnPrepareComplete;
        }

        /// <summary>
        /// Stop is a pause plus a rewind to time zero, so a paused player is also reset. A player
        /// that is neither playing nor paused is left untouched.
        /// </summary>
        public void Stop()
        {
            if(IsPlaying || VideoPlayer.isPaused)
            {
                VideoPlayer.Pause();
                VideoPlayer.time = 0.0d;
            }
        }

        public void Play()
        {
            if(!IsPlaying)
            {
                VideoPlayer.Play();
            }
        }

        public void Pause()
        {
            if(IsPlaying)
            {
                VideoPlayer.Pause();
            }
        }

        /// <summary>
        /// Out-of-range values are logged as an error but still applied in clamped form. For
        /// example, 1.5 logs and sets volume 1.0, and -0.2 logs and sets 0.
        /// </summary>
        public void SetVolume(float value)
        {
            var clampedVolume = Mathf.Clamp(value, 0f, 1f);
            if(clampedVolume != value)
            {
                Debug.LogError($"Volume ({value}) outside expected range (0.0f, 1.0f)");
            }
            AudioSource.volume = clampedVolume;
        }

        private void OnPrepareComplete(VideoPlayer player)
        {
            // The depth buffer is 0 bits, since only colour frames are written into this texture.
            var renderTexture = new RenderTexture(player.texture.width, player.texture.height, 0);
            material.SetTexture("_MainTex", renderTexture);

            // Offset (0,1) with scale (1,-1) maps each v coordinate to 1 - v, so 0.25 samples at
            // 0.75. This turns the image upside down and leaves u unchanged.
            if(videoMeshRequiresUVFlip)
            {
                material.SetTextureOffset("_MainTex", new Vector2(0f, 1f));
                material.SetTextureScale("_MainTex", new Vector2(1f, -1f));
            }
            // The factory hands the same Material to every controller it builds in one call, so
            // each prepare completion rebinds that shared material's main texture to this player's
            // render texture.
            player.targetTexture = renderTexture;
        }        
    }
}
