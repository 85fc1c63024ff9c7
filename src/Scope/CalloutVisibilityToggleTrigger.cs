using System;
using System.Linq;
using Scope.UI;
using UnityEngine;

namespace Scope
{
    /// <summary>
    /// Flips TriggerVisibilityOverride on the first callout whose model ID matches targetID.
    /// </summary>
    public class CalloutVisibilityToggleTrigger : ITrigger
    {
        private bool IsToggled;
        private readonly string targetID;

        private BaseCalloutView cachedTarget;

        public bool SynchronizeSelectionEvent { get { return true; } }

        public CalloutVisibilityToggleTrigger(string targetID)
        {
            this.targetID = targetID ?? throw new ArgumentNullException(nameof(targetID));
        }

        private BaseCalloutView FindAndCacheTarget()
        {
            // The search stops at the first match. A failed search is repeated on the next call.
            if (cachedTarget == null)
                foreach (var candidateCallout in BaseCalloutView.FindAll().Where(c => c.Model.ID.ToString() == targetID))
                {
                    cachedTarget = candidateCallout;
                    break;
                }

            if (cachedTarget == null)
                Debug.LogWarning($"Unable to locate Callout for Visibility Trigger with ID {targetID}");

            return cachedTarget;
        }

        public void Action()
        {
            SetToggle(!IsToggled);
        }

        public void SetToggle(bool toggle)
        {
            // A missing callout changes nothing; FindAndCacheTarget has already warned of it.
            var target = FindAndCacheTarget();
            if (target == null)
                return;
            target.Model.TriggerVisibilityOverride = toggle;

            // Force reload of current step so the visibility toggle will be processed              
            var prevStartTime = ScopeSDK.sdk.scopeFlow.CurrentStep.StartTime;
            // Reactivating reloads the step, which resets StartTime; the saved value is restored
            // afterwards.
            ScopeSDK.sdk.SetActive(true);
            // The callout visibility toggle needs to be applied without animation; since this runs after DescriptionUser
            // has started its fade, it needs to set up its own starttime adjustment without animation. It is also unlikely
            // that the user would want to animate a toggle anyway.
            ScopeSDK.sdk.scopeFlow.CurrentStep.StartTime = prevStartTime;

            // The toggle state is per trigger instance, not read from the callout.
            IsToggled = toggle;
        }
    }
}
