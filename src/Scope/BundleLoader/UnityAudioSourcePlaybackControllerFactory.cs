/*
 * Creates an audio playback controller for a GameObject, passing the clip and asset id in the
 * order the controller's constructor expects.
 */
using Scope.Core;
using UnityEngine;

namespace Scope.BundleLoader
{
    public class UnityAudioSourcePlaybackControllerFactory : IAudioPlaybackControllerFactory
    {
        public IAudioPlaybackController Create(GameObject gameObject, AssetId assetId, AudioClip clip)
        {
            return new UnityAudioSourcePlaybackController(gameObject, clip, assetId);
        }
    }
}
