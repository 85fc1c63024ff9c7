/*
 * Trigger that jumps the SDK to a fixed step ID as a navigation link, and does nothing when that
 * step is already current.
 */
namespace Scope
{
    public class StepNavigationTrigger : ITrigger
    {
        private readonly int stepID;

        public bool SynchronizeSelectionEvent { get { return false; } }

        public StepNavigationTrigger(int stepID)
        {
            this.stepID = stepID;
        }

        public void Action()
        {
            if(ScopeSDK.sdk.scopeFlow.CurrentStep.ID == stepID)
                return;

            ScopeSDK.sdk.JumpTo(NavigationSources.NavigationLink, stepID, ScopeSDK.sdk.User.PermaLink, false);
        }
    }
}
