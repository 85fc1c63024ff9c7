/*
 * Turns an event fragment that targets alignment into an AlignmentEventAnimation, optionally bound
 * to a trackable. CanBuild accepts only EventInvocationFragment instances whose Target is
 * Alignment. Build relies on that check having passed, since it casts without a null test. The
 * trackable is found through the activator's AlignmentStepLookup, so an earlier step must already
 * have registered it there.
 */
using Scope.Core;
using System;
using System.Threading.Tasks;

namespace Scope.BundleLoader
{
    public class AlignmentEventAnimationBuilder : IScopeAnimationBuilder
    {
        private readonly IAlignmentStepActivator alignmentStepActivator;

        public bool CanBuild(ITimeLineFragment fragment)
        {
            var inv = fragment as EventInvocationFragment;
            return inv != null && inv.Target == EventInvocationFragment.TargetType.Alignment;
        }

        public AlignmentEventAnimationBuilder(IAlignmentStepActivator alignmentStepActivator)
        {
            this.alignmentStepActivator = alignmentStepActivator ?? throw new ArgumentNullException(nameof(alignmentStepActivator));
        }

        public Task<ScopeAnimation> Build(IScopeSDK scopeSDK, ITimeLineFragment fragment, int nodeId, int sceneId, int dataVersion, int sourceStepId)
        {
            var alignmentFragment = fragment as EventInvocationFragment;

            // The animation is created before the parameter is checked. With no trackable id
            // parameter, it is returned without a Trackable rather than failing.
            var animation = new AlignmentEventAnimation(alignmentStepActivator, scopeSDK);

            // if there is a trackable id param
            if (!alignmentFragment.AlignmentTrackableIdParam.IsNullOrEmpty())
            {
                // parse it into a guid
                if (Guid.TryParse(alignmentFragment.AlignmentTrackableIdParam, out var id) 
                    // check that the alignment trackable has been added to the alignment step lookup by the previous step
                    && alignmentStepActivator.AlignmentStepLookup.TryGetTrackableForId(id, out var trackable))
                {
                    animation.Trackable = trackable;
                }
                else
                {
                    // Reached both when the id is not a valid GUID and when it parses but has not
                    // been registered in the lookup.
                    throw new FailedToCreateTimelineFragmentException($"Invalid parameter value: {alignmentFragment.AlignmentTrackableIdParam}", nodeId, fragment);
                }
            }

            return Task.FromResult((ScopeAnimation) animation);
        }
    }
}
