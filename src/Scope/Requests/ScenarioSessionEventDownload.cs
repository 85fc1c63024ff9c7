/*
 * Downloads the recorded events of one work-instruction session for an AR content item, filtered
 * by event type. Each JSON object in the reply becomes a ScenarioSessionEvent through the supplied
 * deserializer.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Scope.Core;

namespace Scope.Requests
{
    public class ScenarioSessionEventDownload : Request<ScenarioSessionEvent[]>
    {
        readonly IScenarioSessionDeserializer<JObject> scenarioSessionDeserializer;

        public ScenarioSessionEventDownload(IUser user, IArContentDescription arContent, IScenarioSessionDeserializer<JObject> deserializer, Guid sessionGUID, string[] eventTypes) : base(user, CreateURL(arContent.Id, sessionGUID, eventTypes))
        {
            scenarioSessionDeserializer = deserializer;
        }

        protected override Task<ScenarioSessionEvent[]> HandleResponse(byte[] data)
        {
            try
            {
                var scenarioSessionEvents = new List<ScenarioSessionEvent>();
                var eventJSONArray = JArray.Parse(System.Text.Encoding.UTF8.GetString(data));

                foreach (JToken eventJSON in eventJSONArray)
                {
                    // Array elements that are not objects are passed on as null.
                    scenarioSessionEvents.Add(scenarioSessionDeserializer.Deserialize(eventJSON as JObject));
                }

                return Task.FromResult(scenarioSessionEvents.ToArray());
            }
            catch (JsonReaderException e)
            {
                UnityEngine.Debug.LogException(e);
                UnityEngine.Debug.LogError("Failed to parse event creation data as JSON");
                // Malformed JSON is logged and yields null, not an empty array.
                return Task.FromResult((ScenarioSessionEvent[]) null);
            }
        }

        /// <summary>
        /// Example: content 5 with types {"a","b"} gives
        /// .../ar_contents/5/work_instruction_events.json?session_guid=GUID&amp;event_types[]=a&amp;event_types[]=b.
        /// Types are appended without URL escaping, and an empty type array leaves only
        /// session_guid.
        /// </summary>
        static string CreateURL(int arContentID, Guid sessionGUID, string[] eventTypes) {

            string url = Scope.Endpoints.API_URL + string.Format("/api/v2/ar_contents/{0}/work_instruction_events.json", arContentID);

            // The GUID uses its default hyphenated format.
            url += "?session_guid=" + sessionGUID.ToString();

            foreach (var type in eventTypes) {
                
                url += "&event_types[]=" + type.ToString();
            }

            return url;
        }
    }
}
