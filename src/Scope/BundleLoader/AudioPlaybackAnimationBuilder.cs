using System.Threading.Tasks;

namespace Scope.BundleLoader
{
    /// <summary>
    /// Creates a <see cref="T:AudioPlaybackAnimation"/> with a <see cref="ITimeLineFragment"/>
    /// </summary>
    public class AudioPlaybackAnimationBuilder : IScopeAnimationBuilder
    {
        private readonly IAudioSourceLookup audioSourceLookup;

        /// <inheritdoc />
        public bool CanBuild(ITimeLineFragment fragment)
        {
            return fragment is AudioPlaybackFragment;
        }

        /// <summary>
        /// Create new instance of <see cref="AudioPlaybackAnimationBuilder"/>
        /// </summary>
        /// <param name="audioSourceLookup">Lookup for audio source of a node</param>
        public AudioPlaybackAnimationBuilder(IAudioSourceLookup audioSourceLookup)
        {
            this.audioSourceLookup = audioSourceLookup ?? throw new System.ArgumentNullException(nameof(audioSourceLookup));
        }

        /// <inheritdoc />
        public Task<ScopeAnimation> Build(IScopeSDK scopeSDK, ITimeLineFragment fragment, int nodeId, int sceneId,
            int dataVersion, int sourceStepId)
        {
            var anim = new AudioPlaybackAnimation();
            // The audio source must already be registered for this node, so audio sources have to
            // be set up before fragments are built.
            if (audioSourceLookup.TryGetAudioSourceForNode(nodeId, out var source))
            {
                anim.AudioSource = source;
                return Task.FromResult((ScopeAnimation) anim);
            }

            // A missing source fails the fragment rather than producing a silent animation.
            throw new FailedToCreateTimelineFragmentException("Could not find audio source", nodeId, fragment);
        }
    }
}
