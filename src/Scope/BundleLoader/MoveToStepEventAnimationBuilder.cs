/*
 * Builds a MoveToStepEventAnimation that jumps to the step named by an event fragment's GUID
 * parameter. It also records a link from the step that owns the fragment to that target step.
 */
using Scope.Core;
using System;
using System.Threading.Tasks;

namespace Scope.BundleLoader
{
    public class MoveToStepEventAnimationBuilder : IScopeAnimationBuilder
    {
        /// <summary>
        /// Lookup to find steps specified in events.
        /// </summary>
        private readonly IStepLookup stepLookup;

        public bool CanBuild(ITimeLineFragment fragment)
        {
            var inv = fragment as EventInvocationFragment;
            return inv != null && inv.Target == EventInvocationFragment.TargetType.MoveToStep;
        }

        public MoveToStepEventAnimationBuilder(IStepLookup stepLookup)
        {
            this.stepLookup = stepLookup ?? throw new ArgumentNullException(nameof(stepLookup));
        }

        public Task<ScopeAnimation> Build(IScopeSDK scopeSDK, ITimeLineFragment fragment, int nodeId, int sceneId, int dataVersion, int sourceStepId)
        {
            var evt = fragment as EventInvocationFragment;

            // Fails when the parameter is not a GUID, including when it is null, or when no flow
            // step has that GUID.
            if (Guid.TryParse(evt.StepGuidParam, out Guid stepId) && stepLookup.TryGetScopeFlowStep(stepId, out IStep step))
            {
                var anim = new MoveToStepEventAnimation(scopeSDK)
                {
                    StepID = step.ID
                };
                // The link is recorded only after the target resolves, so failed fragments leave
                // the step lookup untouched.
                stepLookup.AddStepLink(sourceStepId, step.ID);
                return Task.FromResult((ScopeAnimation) anim);
            }
            
            throw new FailedToCreateTimelineFragmentException($"Invalid parameter value: {evt.StepGuidParam}", nodeId, fragment);
        }
    }
}
