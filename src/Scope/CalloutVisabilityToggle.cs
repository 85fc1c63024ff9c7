/*
 * A visibility toggle whose targets are callout views chosen by ID; toggling sets
 * TriggerVisibilityOverride on each matched callout model. Targets are matched against
 * BaseCalloutView.FindAll by comparing the string form of each model ID with TargetIDs, then
 * cached. GetToggleState returns the stored flag, so the toggle's state is whatever selection last
 * set.
 */
using System.Collections.Generic;
using System.Linq;
using Scope.UI;
using UnityEngine;

namespace Scope
{
    [RequireComponent(typeof(Collider))]
    public class CalloutVisabilityToggle : BaseVisabilityToggle
    {
        public List<string> TargetIDs = new List<string>();
        List<BaseCalloutView> cachedTargets = new List<BaseCalloutView>();

        public List<BaseCalloutView> FindAndCacheTargets()
        {
            // The cache fills only while empty: if no ID matched, the search and its warnings
            // repeat on every call, and IDs added after a match are never picked up.
            if (cachedTargets.Count <= 0)
            {
                var allCallouts = BaseCalloutView.FindAll();
                foreach (var id in TargetIDs)
                {
                    // Only the first callout with a matching ID is used.
                    var callout = allCallouts.Where(c => c.Model.ID.ToString() == id).FirstOrDefault();
                    if (callout != null)
                    {
                        cachedTargets.Add(callout);
                    }
                    else
                    {
                        Debug.LogWarning($"Unable to locate Callout for Visibility Trigger with ID {id}");
                    }
                }
            }

            return cachedTargets;
        }

        public override bool CanToggle()
        {
            return HasTarget();
        }

        protected override bool GetToggleState()
        {
           // Returning its own flag means Update leaves IsToggled unchanged while targets exist.
           return IsToggled;
        }

        protected override bool HasTarget()
        {
            return TargetIDs.Any();
        }

        protected override void Toggle(bool toggle)
        {
            foreach (var action in FindAndCacheTargets())
            {
                action.Model.TriggerVisibilityOverride = toggle;
            }
        }
    }
}
