/*
 * Turns deserialized conditional data into a StepConditional attached to a step already registered
 * in the step lookup. The step is found by its serialized guid, its triggers are built against the
 * step's runtime id, and the conditional joins them with the shared UI variables, the monitored
 * variable and the condition expression.
 */
using System;
using System.Collections.Generic;
using Scope.Core;
using System.Threading.Tasks;

namespace Scope.BundleLoader
{
    public class StepConditionalBuilder : IStepConditionalBuilder
    {
        private readonly ITriggerBuilder triggerBuilder;
        private readonly IStepLookup stepLookup;
        private readonly IUIVariables uiVariables;

        public StepConditionalBuilder(ITriggerBuilder triggerBuilder, 
            IStepLookup stepLookup, 
            IUIVariables uiVariables)
        {
            this.triggerBuilder = triggerBuilder ?? throw new ArgumentNullException(nameof(triggerBuilder));
            this.stepLookup = stepLookup ?? throw new ArgumentNullException(nameof(stepLookup));
            this.uiVariables = uiVariables ?? throw new ArgumentNullException(nameof(uiVariables));
        }

        public async Task BuildAsync(IStepConditionalData stepConditionalData, Guid stepId)
        {
            if (!stepLookup.TryGetScopeFlowStep(stepId, out IStep step))
            {
                return;
            }

            // Unknown steps, and conditionals lacking a monitored variable or an expression, are
            // skipped silently with nothing added.
            if (step is null ||
                String.IsNullOrEmpty(stepConditionalData.MonitoredVariable) ||
                String.IsNullOrEmpty(stepConditionalData.ConditionExpression))
            {
                return;
            }

            List<ITrigger> triggers = new List<ITrigger>();
            // Triggers are awaited one by one, so the built list keeps the order of the data.
            foreach(var triggerData in stepConditionalData.Triggers)
            {
                var trigger = await triggerBuilder.BuildAsync(triggerData, step.ID);
                triggers.Add(trigger);
            }
            step.AddConditional(new StepConditional(triggers, uiVariables, stepConditionalData.MonitoredVariable, stepConditionalData.ConditionExpression));
        }
    }
}
