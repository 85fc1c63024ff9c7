/*
 * JSON data object describing one step: name, scene id, reversed flag, tracker guids and
 * active-tracking flag. Id and ParentSequenceId have no JsonProperty, so under opt-in
 * serialization they are never read from JSON and stay at their defaults unless set elsewhere; the
 * parent arrives only as the ParentSequenceIdValue string.
 */
using System;
using System.Collections.Generic;
using Scope.Core;
using Newtonsoft.Json;

namespace Scope.BundleLoader
{
	[JsonObject(MemberSerialization.OptIn)]
	public class StepData
    {
		public const string NAME_KEY = "name";
        public const string PARENT_KEY = "parent";
        public const string SCENE_ID_KEY = "sceneId";
        public const string REVERSED_KEY = "reversed";
        public const string TRACKERS_KEY = "trackers";
        public const string ACTIVE_TRACKING_KEY = "activeTracking";

        /// <summary>
        /// StepLookup.Add uses this as the key that maps the serialized step to its runtime step.
        /// </summary>
        public Guid Id { get; set; }
        public Guid ParentSequenceId { get; set; }

        [JsonProperty(NAME_KEY)]
        public string Name { get; set; }

        [JsonProperty(SCENE_ID_KEY)]
        public int SceneId { get; set; }

        [JsonProperty(REVERSED_KEY)]
        public bool Reversed { get; set; }

        [JsonProperty(PARENT_KEY)]
        public string ParentSequenceIdValue { get; set; }

        [JsonProperty(TRACKERS_KEY)]
        public List<Guid> TrackerIds { get; set; } 

        [JsonProperty(ACTIVE_TRACKING_KEY)]
        public bool ActiveTracking { get; set; }
	}
}
