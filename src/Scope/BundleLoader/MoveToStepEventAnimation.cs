/*
 * When the event fires, jumps to StepID with the user's permalink unless the flow is already on
 * that step.
 */
using System;

namespace Scope.BundleLoader
{
    public class MoveToStepEventAnimation : EventAnimation
    {
        private readonly IScopeSDK scopeSDK;

        public int StepID { get; set; }

        public MoveToStepEventAnimation(IScopeSDK scopeSDK)
        {
            this.scopeSDK = scopeSDK ?? throw new ArgumentNullException(nameof(scopeSDK));
        }

        protected override void SetupInitialState()
        {
        }

        protected override void InvokeEvent()
        {
            // Skipping the jump when already on StepID means a repeat firing causes no navigation.
            if (scopeSDK.scopeFlow.CurrentStep.ID != StepID)
            {
                scopeSDK.JumpTo(NavigationSources.EventAnimation, StepID, scopeSDK.User.PermaLink);
            }
        }
    }
}
