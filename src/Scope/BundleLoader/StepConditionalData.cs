/*
 * JSON data object for one step conditional: a monitored variable name, a condition expression and
 * the trigger data it fires. StepConditionalDeserializer reuses these key constants when it fills
 * the type by hand.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Scope.Core;

namespace Scope.BundleLoader
{
    public class StepConditionalData : IStepConditionalData
    {
        public const string MONITORED_VAR_KEY = "monitoredVariable";
        public const string CONDITION_EXPRESSION_KEY = "conditionExpression";
        public const string TRIGGERS_KEY = "triggers";

        [JsonProperty(MONITORED_VAR_KEY)]
        public string MonitoredVariable { get; set; }

        [JsonProperty(CONDITION_EXPRESSION_KEY)]
        public string ConditionExpression { get; set; }

        [JsonProperty(TRIGGERS_KEY)]
        public IEnumerable<ITriggerData> Triggers { get; set; }
    }
}
