/*
 * Turns a JSON array of trackers into ARTracker objects and numbers each one by its array
 * position.
 */
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace Scope.BundleLoader
{
    public class ARTrackerDeserializer : IARTrackerDeserializer
    {
        /// <summary>
        /// See IARTrackerDeserializer
        /// </summary>
        public IEnumerable<IARTrackerData> Deserialize(JToken trackerDataExtra)
        {
            // The iterator runs lazily: parsing happens as the caller enumerates, and each new
            // enumeration builds fresh objects with indexes restarting at 0.
            var jarray = trackerDataExtra.Value<JArray>();
            int trackerIndex = 0;
            foreach (var tracker in jarray)
            {
                var t = tracker.ToObject<ARTracker>();
                t.Index = trackerIndex++;
                yield return t;
            }
        }
    }
}
