/*
 * Event data for finishing a scenario session; its name comes from a schema constant and it adds
 * no serialized fields.
 */
using Newtonsoft.Json;

namespace Scope.Core
{
    public class FinishScenarioSessionEventDataSchema
    {
        public const string EventName = "finish_session";
    }

    public class FinishScenarioSessionEventData : ScenarioSessionEventData
    {
        public override string EventName
        {
            get { return FinishScenarioSessionEventDataSchema.EventName; }
        }
    }
}
