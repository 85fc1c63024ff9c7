/*
 * Adds a new Unity AudioSource to the given GameObject, assigns it the clip and tags it with that
 * clip's asset id. Play and stop, looping, volume, 3D blending and range are passed straight to
 * that source.
 */
using System;
using Scope.Core;
using UnityEngine;

namespace Scope.BundleLoader
{
    public class UnityAudioSourcePlaybackController : IAudioPlaybackController
    {
        public UnityAudioSourcePlaybackController(GameObject gameObject, AudioClip clip, AssetId audioAssetId)
        {
            if (gameObject == null)
            {
                throw new ArgumentNullException(nameof(gameObject));
            }
            AudioAssetId = audioAssetId ?? throw new ArgumentNullException(nameof(audioAssetId));
            // Each controller adds its own AudioSource, so several controllers on one GameObject
            // each get a separate source.
            audioSource = gameObject.AddComponent<AudioSource>();
            // Keeps the clip from starting when the component wakes up, so playback begins only
            // through Play.
            audioSource.playOnAwake = false;
            audioSource.clip = clip;
        }

        public AssetId AudioAssetId { get; private set; }
        public bool IsPlaying => audioSource.isPlaying;
        public bool Loop { get => audioSource.loop; set => audioSource.loop = value; }
        public float Volume { get => audioSource.volume; set => audioSource.volume = value; }
        /// <summary>
        /// Setting true makes the sound fully 3D (1) and false makes it fully 2D (0). Reading
        /// treats any blend above 0, such as 0.3, as 3D.
        /// </summary>
        public bool Is3D { get => audioSource.spatialBlend > 0f; set => audioSource.spatialBlend = value ? 1f : 0f; }
        /// <summary>
        /// Range is the AudioSource's maxDistance, the distance beyond which the sound stops
        /// getting quieter.
        /// </summary>
        public float Range { get => audioSource.maxDistance; set => audioSource.maxDistance = value; }

        public void Play()
        {
            audioSource.Play();
        }

        public void Stop()
        {
            audioSource.Stop();
        }

        private readonly AudioSource audioSource;
    }
}
