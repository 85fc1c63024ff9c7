/*
 * Builds a CalloutToggleEventAnimation for event fragments that target a callout toggle, wiring it
 * to the view model of the callout registered for the fragment's node.
 */
using Scope.Core;
using Scope.UI;
using System;
using System.Threading.Tasks;

namespace Scope.BundleLoader
{

    /// <summary>
    /// Creates a <see cref="CalloutToggleEventAnimation"/> 
    /// </summary>
    public class CalloutToggleEventAnimationBuilder : IScopeAnimationBuilder
    {
        /// <summary>
        /// Lookup from source node to callout view
        /// </summary>
        private readonly ICalloutLookup calloutLookup;

        /// <inheritdoc />
        public bool CanBuild(ITimeLineFragment fragment)
        {
            // A non-event fragment casts to null here, so CanBuild returns false instead of
            // throwing.
            var fr = fragment as EventInvocationFragment;
            return fr != null && fr.Target == EventInvocationFragment.TargetType.CalloutToggle;
        }

        public CalloutToggleEventAnimationBuilder(ICalloutLookup calloutLookup)
        {
            this.calloutLookup = calloutLookup ?? throw new ArgumentNullException(nameof(calloutLookup));
        }

        /// <inheritdoc />
        public Task<ScopeAnimation> Build(IScopeSDK scopeSDK, ITimeLineFragment fragment, int nodeId, int sceneId, int dataVersion, int sourceStepId)
        {
            var anim = new CalloutToggleEventAnimation();

            // The callout lookup is keyed by node id. A node without a registered callout makes
            // the build fail rather than yield an animation with no view model.
            if (calloutLookup.TryGetValue(nodeId, out BaseCalloutView callout))
            {
                anim.ViewModel = callout.Model;
                return Task.FromResult((ScopeAnimation) anim);
            }
            else
            {
                throw new FailedToCreateTimelineFragmentException("Node had no callout", nodeId, fragment);
            }
        }
    }
}
