/*
 * Fetches the work instruction sessions for a scenario's last published content and turns the JSON
 * array reply into session models tied to that scenario. The URL is fixed at construction from the
 * content id, and HandleResponse parses the body the base request returns.
 */
using System.Collections.Generic;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Scope.Core;
using Scope.WebModels;
using UnityEngine;

namespace Scope.Requests {
    public class GetWorkInstructionSessions : Request<IEnumerable<ScenarioSessionWebModel>> {
        public const string WORKINSTRUCTION_SESSIONS_URL = "/api/v2/ar_contents/{0}/work_instruction_sessions.json";
        
        private readonly IScenarioDescription Scenario;
        
        public GetWorkInstructionSessions(IUser user, IScenarioDescription Scenario) : base(user, Endpoints.API_URL + string.Format(WORKINSTRUCTION_SESSIONS_URL, Scenario.LastPublishedContent.Id)) {
            this.Scenario = Scenario;
        }

        protected override Task<IEnumerable<ScenarioSessionWebModel>> HandleResponse(byte[] data) {
            List<ScenarioSessionWebModel> models = new List<ScenarioSessionWebModel>();
            try {
                // A body that cannot be read as a JSON array is logged and yields an empty list
                // rather than a failure.
                var jArray = JArray.Parse(Encoding.UTF8.GetString(data));
                foreach(var j in jArray) {
                    // Each element is converted on its own, so one malformed session is logged and
                    // skipped while the rest are still returned.
                    try {
                        var model = j.ToObject<ScenarioSessionWebModel>();
                        model.Scenario = Scenario;
                        // Sessions read from the server are linked back to the requesting scenario
                        // and marked as not new.
                        model.IsNewSession = false;
                        models.Add(model);
                    } catch(JsonSerializationException e) {
                        Debug.LogError("Failed to deserialize ScenarioSession:\n "+ j + "\n\nJsonSerializationException: "+e.Message);
                    }
                }
            } catch(JsonReaderException e) {
                Debug.LogError($"Failed to parse work instruction session list response as a JSON array\n\nJsonReaderException: {e.Message}");
            }
            return Task.FromResult(models as IEnumerable<ScenarioSessionWebModel>);
        }
    }
}
