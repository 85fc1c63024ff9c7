/*
 * Session record for a scenario, with snake_case JSON names for its identifier, last user, last
 * access time and step position. Step counters default to 0 when absent.
 */
using System;
using Scope.Core;
using Newtonsoft.Json;

namespace Scope.WebModels
{
    public class ScenarioSessionWebModel
    {
        public IScenarioDescription Scenario { get; set; }
        public bool IsNewSession { get; set; }
        [JsonProperty("guid")]
        public Guid Guid { get; set; }

        [JsonProperty("last_user")]
        public string LastUser { get; set; }

        [JsonProperty("last_accessed_date")]
        public DateTime LastAccessedDate { get; set; }

        [JsonProperty("last_accessed_step")]
        public int LastAccessedStepId { get; set; } = 0;

        [JsonProperty("last_accessed_step_position")]
        public int LastAccessedStepPosition { get; set; } = 0;

        [JsonProperty("total_steps")]
        public int TotalSteps { get; set; } = 0;
    }
}
