/*
 * Builds a VisibilityToggleEventAnimation for event fragments that target visibility, mapping the
 * fragment's visibility parameter to a Visibility value. A custom material is loaded
 * asynchronously from the glTF import context only when the parameter is Custom and a material
 * index is given. The injected visibility manager is passed to every animation.
 */
using Scope.Core;
using System;
using System.Threading.Tasks;

namespace Scope.BundleLoader
{
    /// <summary>
    /// Creates a <see cref="VisibilityToggleEventAnimation"/>
    /// </summary>
    public class VisibilityToggleEventAnimationBuilder : IScopeAnimationBuilder
    {
        /// <summary>
        /// Context for getting Unity asset data such as animation clips and materials.
        /// </summary>
        private readonly IGLTFSceneImportContext context;
        /// <summary>
        /// Handed to each animation this builder creates.
        /// </summary>
        private readonly IVisibilityManager visibilityManager;

        /// <inheritdoc />
        public bool CanBuild(ITimeLineFragment fragment)
        {
            var inv = fragment as EventInvocationFragment;
            return inv != null && inv.Target == EventInvocationFragment.TargetType.VisibilityToggle;
        }

        public VisibilityToggleEventAnimationBuilder(IGLTFSceneImportContext context, IVisibilityManager visibilityManager)
        {
            this.context = context ?? throw new ArgumentNullException(nameof(context));
            this.visibilityManager = visibilityManager ?? throw new ArgumentNullException(nameof(visibilityManager));
        }

        public async Task<ScopeAnimation> Build(IScopeSDK scopeSDK, ITimeLineFragment fragment, int nodeId, int sceneId, int dataVersion, int sourceStepId)
        {
            var vis = fragment as EventInvocationFragment;
            var anim = new VisibilityToggleEventAnimation(visibilityManager);

            // set custom material
            if (vis.CustomMaterial != null &&
                vis.TargetVisibilityParam == EventInvocationFragment.VisibilityToggleParams.Custom)
            {
                try
                {
                    // The stored value is cast to an int index before the lookup. A load failure
                    // is rethrown with the node id and fragment.
                    anim.CustomMaterial = await context.GetMaterialForIndexAsync((int)vis.CustomMaterial);
                }
                catch (Exception ex)
                {
                    throw new FailedToCreateTimelineFragmentException(ex, nodeId, fragment);
                }
            }

            // set visibility
            anim.TargetVisibility = vis.TargetVisibilityParam switch
            {
                EventInvocationFragment.VisibilityToggleParams.Hidden => Visibility.Hidden,
                EventInvocationFragment.VisibilityToggleParams.Ghosted => Visibility.Ghosted,
                EventInvocationFragment.VisibilityToggleParams.Custom => Visibility.Custom,
                EventInvocationFragment.VisibilityToggleParams.Solid => Visibility.Solid,
                _ => throw new FailedToCreateTimelineFragmentException($"Invalid parameter value: {vis.TargetVisibilityParam}", nodeId, fragment)
            };

            // When the parameter is Custom but no material index is given, the animation is
            // returned with TargetVisibility set to Custom and CustomMaterial unset. Any parameter
            // outside the four known values throws from the switch, which faults the returned task
            // because Build is async.
            return anim;
        }
    }
}
