/*
 * When the event fires, aligns to the alignment step for the current sequence if the activator
 * allows it and has steps; otherwise it advances the flow with the user's permalink. Nothing is
 * reset when the timeline loops.
 */
using System;
using System.Linq;
using Scope.Core;

namespace Scope.BundleLoader
{
    public class AlignmentEventAnimation : EventAnimation
    {
        private readonly IAlignmentStepActivator alignmentStepActivator;
        private readonly IScopeSDK scopeSDK;

        public IScopeTrackable Trackable { get; set; }

        public AlignmentEventAnimation(IAlignmentStepActivator alignmentStepActivator, IScopeSDK scopeSDK)
        {
            this.alignmentStepActivator = alignmentStepActivator ?? throw new ArgumentNullException(nameof(alignmentStepActivator));
            this.scopeSDK = scopeSDK ?? throw new ArgumentNullException(nameof(scopeSDK));
        }

        protected override void SetupInitialState()
        {
        }

        protected override void InvokeEvent()
        {
            // Both conditions must hold, so an empty AlignmentStepLookup falls through to Next
            // even when CanAlign is true.
            if (alignmentStepActivator.CanAlign && alignmentStepActivator.AlignmentStepLookup.Any())
            {
                // Trackable is optional; when it is null, the overload without it is called.
                if (Trackable != null)
                {
                    alignmentStepActivator.AlignToAlignmentStepForCurrentSequence(NavigationSources.AlignmentEventInvocation, true, Trackable);
                }
                else
                {
                    alignmentStepActivator.AlignToAlignmentStepForCurrentSequence(NavigationSources.AlignmentEventInvocation, true);
                }
            }
            else
            {
                scopeSDK.Next(NavigationSources.AlignmentEventInvocation, scopeSDK.User.PermaLink);
            }
        }
    }
}
