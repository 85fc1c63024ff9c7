/*
 * Reads the trigger array of one node's extension into TriggerData objects, tagging each with the
 * node index. Entries that are empty, partially authored or fail to convert are skipped one at a
 * time. An error outside that per-entry handling is logged and yields an empty sequence.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Scope.BundleLoader
{
    public class TriggerDataDeserializer : ITriggerDataDeserializer
    {
        public IEnumerable<ITriggerData> Deserialize(JToken extraBody, int nodeIndex)
        {
            try
            {
                var triggers = new List<TriggerData>();

                // If the body is not an array, the whole node yields no triggers at all.
                foreach (var token in extraBody.Value<JArray>())
                {
                    if (TryDeserializeTriggerData(token, nodeIndex, out var trigger))
                    {
                        triggers.Add(trigger);
                    }
                }

                return triggers;
            }
            catch (Exception e)
            {
                Debug.LogError($"Error deserializing object triggers for node {nodeIndex}: {e.Message}\n{e.StackTrace}");
                return Enumerable.Empty<ITriggerData>();
            }
        }

        private bool IsTokenPartiallyAuthored(JToken token)
        {
            // Only project-link triggers can be judged partial; every other type passes this
            // check.
            if (token["type"].ToObject<TriggerType>() == TriggerType.ProjectLink)
            {
                //in this case we want to ignore the trigger if it has external data and it's ids aren't populated
                if (token["projectLinkMode"].ToObject<ProjectLinkMode>() == ProjectLinkMode.Online)
                {
                    var scenarioIdExists = !string.IsNullOrEmpty(token["scenarioId"].Value<string>());
                    var scenarioNameExists = !string.IsNullOrEmpty(token["scenarioName"].Value<string>());

                    // Online links need both scenarioId and scenarioName, so an online entry with
                    // scenarioId "" is dropped.
                    return !scenarioIdExists || !scenarioNameExists;
                }
                else
                {
                    // Any other mode needs only a scenario name.
                    return string.IsNullOrEmpty(token["scenarioName"].Value<string>()); 
                }
            };
            return false;
        }

        private bool TryDeserializeTriggerData(JToken token, int nodeIndex, out TriggerData trigger)
        {
            trigger = null;

            // An entry whose text is empty is skipped without a log.
            if (string.IsNullOrEmpty(token.ToString()))
            {
                return false;
            }
            try
            {
                // The partial check runs on the raw token before conversion, and any exception it
                // throws is caught below like a conversion error.
                if (IsTokenPartiallyAuthored(token))
                {
                    return false;
                }

                trigger = token.ToObject<TriggerData>();
                // Set after ToObject so it replaces whatever value conversion produced.
                trigger.NodeIndex = nodeIndex;
                return true;
            }
            catch (Exception e)
            {
                Debug.LogError($"Error deserializing object triggers for node {nodeIndex}: {e.Message}\n{e.StackTrace}");
                Debug.LogException(e);
                return false;
            }
        }

    }
}
