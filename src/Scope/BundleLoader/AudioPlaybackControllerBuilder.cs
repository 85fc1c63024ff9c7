/*
 * Builds an audio playback controller for a glTF node. It finds the node's transform, loads the
 * clip, has the factory create the controller on the node's game object, copies the loop, volume,
 * 3D and range settings from the data, and registers the result by node index. Each missing piece
 * throws FailedToBuildAudioPlaybackControllerException.
 */
using System;
using System.Threading.Tasks;
using UnityEngine;

namespace Scope.BundleLoader
{
    public class FailedToBuildAudioPlaybackControllerException : Exception
    {
        public FailedToBuildAudioPlaybackControllerException(string message) : base(message)
        {
        }
    }
    
    public class AudioPlaybackControllerBuilder : IAudioPlaybackControllerBuilder
    {
        private readonly IGLTFSceneImportContext context;
        private readonly IAudioClipLoader audioClipLoader;
        private readonly IAudioSourceLookup lookup;
        private readonly IAudioPlaybackControllerFactory audioSourceFactory;

        public AudioPlaybackControllerBuilder(IGLTFSceneImportContext context, IAudioClipLoader audioClipLoader, IAudioSourceLookup lookup, IAudioPlaybackControllerFactory audioSourceFactory)
        {
            this.context = context ?? throw new ArgumentNullException(nameof(context));
            this.audioClipLoader = audioClipLoader ?? throw new ArgumentNullException(nameof(audioClipLoader));
            this.lookup = lookup ?? throw new ArgumentNullException(nameof(lookup));
            this.audioSourceFactory = audioSourceFactory ?? throw new ArgumentNullException(nameof(audioSourceFactory));
        }

        public async Task<IAudioPlaybackController> BuildAsync(IAudioSourceData data)
        {
            var node = context.GetTransformForIndex(data.NodeIndex);
            if (node == null)
            {
                throw new FailedToBuildAudioPlaybackControllerException($"Failed to get transform for node {data.NodeIndex}");
            }

            var audioClip = await audioClipLoader.LoadAssetAsync(data.Clip);
            // The clip loader reports failures as null, which is turned into an exception here.
            if (audioClip == null)
            {
                throw new FailedToBuildAudioPlaybackControllerException($"Failed to load audio clip {data.Clip}");
            }

            var audioSource = audioSourceFactory.Create(node.gameObject, data.Clip, audioClip);
            if (audioSource == null)
            {
                throw new FailedToBuildAudioPlaybackControllerException("Failed to build audio source");
            }
            
            audioSource.Loop = data.Loop;
            audioSource.Volume = data.Volume;
            audioSource.Is3D = data.Is3D;
            audioSource.Range = data.Range;
            
            // Registration comes last, so a build that throws registers nothing; with
            // AudioSourceLookup, a second build for the same node index throws on Add.
            lookup.Add(data.NodeIndex, audioSource);
            
            return audioSource;
        }
    }
}
