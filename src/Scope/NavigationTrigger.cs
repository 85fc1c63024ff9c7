/*
 * Selecting this object jumps the SDK flow to StepID as a navigation-link jump that uses the
 * user's permalink. Selection events are never synchronized.
 */
using UnityEngine;

namespace Scope
{
    public class NavigationTrigger : Selectable
    {
        public int StepID = 0;

        public override bool SynchronizeSelectionEvent
        {
            get
            {
                return false;
            }
        }

        public override void OnSelected()
        {
            base.OnSelected();
            JumpToStep();
        }

        public override void OnSelectedNoCallback()
        {
            JumpToStep();
        }

        private void JumpToStep()
        {
            // Skips the jump when the flow is already on the target step, so selecting it again
            // does not reload that step.
            if (ScopeSDK.sdk.scopeFlow.CurrentStep.ID != StepID)
            {
                ScopeSDK.sdk.JumpTo(NavigationSources.NavigationLink, StepID, ScopeSDK.sdk.User.PermaLink, false);
            }
        }
    }
}
