/*
 * Builds a ScopeAnimationClipAnimation that samples a named clip on the root object of the
 * fragment's scene. The scene root comes from the scene root lookup and the clip from the glTF
 * import context. The clip lookup is awaited, so Build does real asynchronous work here.
 */
using System;
using System.Threading.Tasks;

namespace Scope.BundleLoader
{
    /// <summary>
    /// Creates a <see cref="ScopeAnimationClipAnimation"/> with a <see cref="ObjectAnimationFragment"/>
    /// </summary>
    public class ScopeAnimationClipAnimationBuilder : IScopeAnimationBuilder
    {
        private readonly ISceneRootObjectLookup sceneRootObjectLookup;
        private readonly IGLTFSceneImportContext context;

        /// <inheritdoc />
        public bool CanBuild(ITimeLineFragment fragment)
        {
            return fragment is ObjectAnimationFragment;
        }

        public ScopeAnimationClipAnimationBuilder(ISceneRootObjectLookup sceneRootObjectLookup, IGLTFSceneImportContext context)
        {
            this.sceneRootObjectLookup = sceneRootObjectLookup ?? throw new ArgumentNullException(nameof(sceneRootObjectLookup));
            this.context = context ?? throw new ArgumentNullException(nameof(context));
        }

        /// <inheritdoc />
        public async Task<ScopeAnimation> Build(IScopeSDK scopeSDK, ITimeLineFragment fragment, int nodeId, int sceneId, int dataVersion, int sourceStepId)
        {
            var fr = (ObjectAnimationFragment) fragment;
            // Because Build is async, this throw and the later ones fault the returned task
            // instead of escaping the call itself.
            if (!sceneRootObjectLookup.TryGetSceneRootObject(sceneId, out var sceneRoot))
            {
                throw new FailedToCreateTimelineFragmentException($"Failed to get scene root for scene {sceneId}", nodeId, fragment);
            }

            // The scene root is checked before the clip name, so a fragment that fails both checks
            // reports the missing scene root.
            if (fr.ClipName.IsNullOrEmpty())
            {
                throw new FailedToCreateTimelineFragmentException("Fragment does not have valid animation clip name", nodeId, fragment);
            }

            var anim = new ScopeAnimationClipAnimation
            {
                ClipObject = sceneRoot,
            };
            try
            {
                anim.Clip = await context.GetAnimationClipForClipNameAsync(fr.ClipName, nodeId, sceneId);
            }
            catch (Exception e)
            {
                // Any failure from the clip lookup is rethrown as a
                // FailedToCreateTimelineFragmentException built from the original exception, the
                // node id and the fragment.
                throw new FailedToCreateTimelineFragmentException(e, nodeId, fragment);
            }

            return anim;
        }
    }
}
