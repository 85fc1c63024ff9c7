/*
 * Applies a step's callout visibility settings. When the step changes, it clears the override on
 * the previous step's callouts, parses the step's callout bindings and sets StepVisibilityOverride
 * on each callout whose ID matches. It remembers those callouts so the next change can clear them.
 * The callout list is cached during play but fetched again on every access outside play mode.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Scope.UI
{
    public class CalloutStepManager : MonoBehaviour
    {
        private bool ForceUpdate { get { return !Application.isPlaying; } }
        private IEnumerable<BaseCalloutView> allCallouts;

        private Step lastUpdatedStep;

        private IEnumerable<BaseCalloutView> AllCallouts
        {
            get
            {
                if (ForceUpdate || allCallouts == null)
                {
                    allCallouts = BaseCalloutView.FindAll();
                }

                return allCallouts;
            }
        }

        private List<BaseCalloutView> stepCallouts = new List<BaseCalloutView>();
        public void UpdateForStep(Step step)
        {
            // Outside play mode this runs on every call, even for the same step, so edits show at
            // once; during play a repeated step is skipped.
            if (ForceUpdate || lastUpdatedStep != step)
            {
                foreach (var existingCallout in stepCallouts)
                {
                    existingCallout.Model.StepVisibilityOverride = null;
                }

                stepCallouts.Clear();

                if (step != null)
                {
                    var stepInfos = CalloutBinding.FromString(step.GetProperty(CalloutBinding.PROPERTY_TYPE));

                    foreach (var stepInfo in stepInfos)
                    {
                        // A binding whose ID matches no callout is skipped; if several callouts
                        // share an ID, only the first found is updated.
                        var callout = AllCallouts.Where(c => c.Model.ID == stepInfo.ID).FirstOrDefault();
                        if (callout == null)
                        {
                            continue;
                        }

                        callout.Model.StepVisibilityOverride = stepInfo.Visible;
                        stepCallouts.Add(callout);
                    }
                }

                lastUpdatedStep = step;
            }
        }
    }
}
