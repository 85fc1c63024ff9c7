using System;
using System.Collections.Generic;
using System.Linq;
using NCalc;
using UnityEngine;

namespace Scope
{
    /// <summary>
    ///     Manages a conditional expression which determines whether to trigger a set of triggers
    ///     Performs a calculation of a conditional expression when a UI Variable is set
    /// </summary>
    public class StepConditional
    {
        private readonly List<ITrigger> triggers;
        private readonly Scope.Core.IUIVariables uiVariables;

        private readonly string monitoredVariable;
        private readonly Expression conditionalStatement;
        /// <summary>
        /// Keys are variable names without the leading '#'. A null value means the variable has not
        /// been set yet.
        /// </summary>
        private readonly Dictionary<string, Expression> conditionalVariables = new();

        private bool monitorVarActivated;
        private string monitoredVarInitValue;

        /// <summary>
        /// Set only by the monitored-variable callback when its value differs from the first value
        /// seen. Cleared once the triggers fire.
        /// </summary>
        private bool shouldEvaluateConditional;

        public StepConditional(List<ITrigger> triggers, Scope.Core.IUIVariables uiVariables, string monitoredVar, string conditionalStatementString)
        {
            this.triggers = triggers ?? throw new ArgumentNullException(nameof(triggers));
            this.uiVariables = uiVariables ?? throw new ArgumentNullException(nameof(uiVariables));
            monitoredVariable = monitoredVar ?? throw new ArgumentNullException(nameof(monitoredVar));
            if (conditionalStatementString == null) throw new ArgumentNullException(nameof(conditionalStatementString));

            // Names are extracted from the raw string, before '#' is stripped below.
            var v = uiVariables.ExtractVariableNames(conditionalStatementString);

            // All '#' characters are removed so that parameter names match the trimmed dictionary
            // keys.
            conditionalStatement = new Expression(conditionalStatementString.Replace("#", string.Empty));
            foreach (var newVariable in v) 
                if (!string.IsNullOrEmpty(newVariable))
                    conditionalVariables.Add(newVariable.TrimStart('#'), null);
        }

        /// <summary>
        ///     Calculates the value of the conditional expression
        /// </summary>
        public void CalculateConditional()
        {
            // Can't evaluate if we don't have an expression
            // Don't evaluate if the variable we are monitoring hasn't been updated
            if (conditionalStatement == null || !shouldEvaluateConditional) return;
            
            // If any variable is still unset, nothing is evaluated and the conditional stays armed
            // for a later call.
            foreach (var condition in conditionalVariables)
            {
                if (condition.Value == null) return;

                // Each value is an Expression, so it is evaluated as a nested expression rather
                // than used as plain text.
                conditionalStatement.Parameters[condition.Key] = condition.Value;
            }

            var conditionalResult = conditionalStatement.Evaluate();
            if (conditionalResult is bool result)
            {
                // The triggers fire once. They re-arm only when the monitored variable changes
                // again to a value other than its initial one.
                if (result)
                {
                    // Stop monitoring conditional once a trigger
                    shouldEvaluateConditional = false;
                    foreach (var trigger in triggers) 
                        trigger.Action();
                }
            }
            else
            {
                // A non-bool result is logged, not thrown, and evaluation stays armed.
                Debug.LogException(new InvalidOperationException("Trigger Conditional does not resolve to a bool"));
            }
        }

        /// <summary>
        /// Subscriptions are keyed by this instance, so Deactivate can remove them all in one call.
        /// </summary>
        public void Activate()
        {
            // Subscribe to the monitored variable and mark us as dirty when it is updated 
            uiVariables.Subscribe(monitoredVariable, this, value =>
            {
                // keep track of the value this first time around
                if (!monitorVarActivated)
                {
                    // The first value received is the baseline and does not arm evaluation.
                    monitoredVarInitValue = value;
                    monitorVarActivated = true;
                }
                else
                {
                    // Make sure we mark as dirty again once a new value is set.
                    // This is required for cases where the triggers are re-selected.
                    shouldEvaluateConditional = monitoredVarInitValue != value;
                }
            });

            // Added this guard condition since AC's are run multiple times
            // but only want to process the AC this first pass-through.
            if (!monitorVarActivated)
            {
                // If the subscription did not call back immediately, the baseline is null, so any
                // later non-null value arms evaluation.
                monitoredVarInitValue = null;
                monitorVarActivated = true;  
            }
            

            // Keep track of conditional statement variables
            foreach (var varName in conditionalVariables.Keys.ToArray())
                uiVariables.Subscribe($"#{varName}", this, value =>
                {
                    // Empty values are ignored, so the variable keeps its previous value or stays
                    // unset.
                    if (!string.IsNullOrEmpty(value))
                        conditionalVariables[varName] = new Expression(value);
                });
        }

        /// <summary>
        /// This resets the baseline so that the next Activate starts fresh. Values already gathered
        /// for the conditional variables are kept.
        /// </summary>
        public void Deactivate()
        {
            uiVariables.Unsubscribe(this);
            monitoredVarInitValue = null;
            monitorVarActivated = false;
            shouldEvaluateConditional = false;
        }
    }
}
