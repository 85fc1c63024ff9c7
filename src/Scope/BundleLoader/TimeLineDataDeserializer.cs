/*
 * Builds a dictionary of timelines keyed by step ID from each property under the timelines key;
 * timelines with no valid step ID are dropped, and two timelines for the same step make
 * Dictionary.Add throw.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Scope.BundleLoader
{
    public class TimeLineDataDeserializer : ITimeLineDataDeserializer
    {
        public const string TIMELINES_KEY = "timelines";

        public Dictionary<Guid, ITimeLine> Deserialize(JToken extraBody)
        {
            var data = new Dictionary<Guid, ITimeLine>();

            foreach (var timelineToken in extraBody[TIMELINES_KEY])
            {
                var timeline = new TimeLine((JProperty) timelineToken);

                if (timeline.StepId.HasValue)
                {
                    data.Add(timeline.StepId.Value, timeline);
                   
                }
            }

            return data;
        }
    }
}
