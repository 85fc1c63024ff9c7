/*
 * Builds a VideoPlaybackAnimation from a VideoPlaybackFragment, copying its volume and attaching
 * the video controller registered for the fragment's node.
 */
using System.Threading.Tasks;

namespace Scope.BundleLoader
{
    /// <summary>
    /// Creates a <see cref="VideoPlaybackAnimation"/> with a <see cref="ITimeLineFragment"/>
    /// </summary>
    public class VideoPlaybackAnimationBuilder : IScopeAnimationBuilder
    {
        private readonly IVideoPlaybackLookup videoPlaybackLookup;

        /// <inheritdoc />
        public bool CanBuild(ITimeLineFragment fragment)
        {
            return fragment is VideoPlaybackFragment;
        }

        /// <summary>
        /// Create a new instance of <see cref="VideoPlaybackAnimationBuilder"/>
        /// </summary>
        /// <param name="videoPlaybackLookup">Lookup for video playback controller of a node</param>
        public VideoPlaybackAnimationBuilder(IVideoPlaybackLookup videoPlaybackLookup)
        {
            this.videoPlaybackLookup = videoPlaybackLookup ?? throw new System.ArgumentNullException(nameof(videoPlaybackLookup));
        }

        /// <inheritdoc />
        public Task<ScopeAnimation> Build(IScopeSDK scopeSDK, ITimeLineFragment fragment, int nodeId, int sceneId, int dataVersion, int sourceStepId)
        {
            // The cast assumes CanBuild accepted the fragment; any other fragment type throws an
            // InvalidCastException here.
            var fr = (VideoPlaybackFragment) fragment;

            // The volume is set before the controller lookup, so a missing controller discards an
            // animation that is already configured.
            var anim = new VideoPlaybackAnimation()
            {
                Volume = fr.Volume
            };

            // The lookup is keyed by node id. A node with no registered video controller makes the
            // build throw instead of returning an animation without a player.
            if (videoPlaybackLookup.TryGetVideoControllerForNode(nodeId, out var controller))
            {
                anim.VideoController = controller;
                return Task.FromResult((ScopeAnimation) anim);
            }

            throw new FailedToCreateTimelineFragmentException("Could not find video player", nodeId, fragment);
        }
    }
}
