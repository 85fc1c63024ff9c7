/*
 * Event data for creating a scenario session; it has no fields of its own.
 */
using Newtonsoft.Json;

namespace Scope.Core
{
    public class CreateScenarioSessionEventData : ScenarioSessionEventData
    {
        public override string EventName
        {
            get { return "create_session"; }
        }
    }
}
