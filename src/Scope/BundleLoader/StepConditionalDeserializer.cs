/*
 * Reads the step-conditions JSON, an object whose property names are step guids and whose values
 * are arrays of conditionals, into a dictionary from guid to conditional list. Each conditional's
 * variable and expression are read directly, while its triggers go through the trigger data
 * deserializer. Failures are contained per step: an error is logged and drops that step's whole
 * list, while the other steps still load.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Scope.BundleLoader
{
    public class StepConditionalDeserializer : IStepConditionalDeserializer
    {
        private readonly TriggerDataDeserializer triggerDataDeserializer;

        public StepConditionalDeserializer(TriggerDataDeserializer triggerDataDeserializer)
        {
            this.triggerDataDeserializer = triggerDataDeserializer ?? throw new ArgumentNullException(nameof(triggerDataDeserializer));
        }

        /// <summary>
        /// Null input yields an empty dictionary rather than null.
        /// </summary>
        public Dictionary<Guid, List<IStepConditionalData>> Deserialize(Newtonsoft.Json.Linq.JToken stepConditionsDataExtra)
        {
            var stepConditionalData = new Dictionary<Guid, List<IStepConditionalData>>();
            if(stepConditionsDataExtra != null)
            {
                foreach (JProperty idVariable in stepConditionsDataExtra)
                {
                    var stepId = Guid.Empty;
                    var conditionalList = new List<IStepConditionalData>();
                    try
                    {
                        stepId = new Guid(idVariable.Name);

                        foreach (var variable in idVariable.Value)
                        {
                            var value = new StepConditionalData();
                            // A missing key makes the indexer return null so that the ToObject
                            // call throws, which the catch turns into dropping this step.
                            value.MonitoredVariable = variable[StepConditionalData.MONITORED_VAR_KEY].ToObject<string>();
                            value.ConditionExpression = variable[StepConditionalData.CONDITION_EXPRESSION_KEY].ToObject<string>();
                            value.Triggers = triggerDataDeserializer.Deserialize(variable[StepConditionalData.TRIGGERS_KEY], -1);

                            conditionalList.Add(value);
                        }
                    }
                    catch (Exception e)
                    {
                        Debug.LogError($"Error deserializing step conditional data for step {idVariable?.Name}");
                        Debug.LogException(e);
                        // Clearing discards conditionals parsed before the failure, so a step's
                        // list is kept whole or not at all.
                        conditionalList.Clear();
                    }

                    // Only steps whose name parsed and that produced at least one conditional are
                    // added to the result.
                    if (conditionalList.Count > 0 && stepId != Guid.Empty)
                    {
                        stepConditionalData.Add(stepId, conditionalList);
                    }

                }
            }

            return stepConditionalData;
        }
    }
}
