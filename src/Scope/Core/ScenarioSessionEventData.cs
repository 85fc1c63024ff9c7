/*
 * Defines the common base for every scenario session event payload and the envelope that carries
 * one. The envelope wraps a payload with the session, step, attribute, time and user. It takes its
 * event_type from the payload's EventName, so each subclass's name decides the type tag.
 */
using System;
using Newtonsoft.Json;

namespace Scope.Core
{
    [JsonObject(MemberSerialization.OptIn)]
    public abstract class ScenarioSessionEventData
    {
        public abstract string EventName { get; }
    }

    public class ScenarioSessionEventSchema
    {
        public const string EventTypeKey = "event_type";
        public const string SessionGuidKey = "session_guid";
        public const string StepIDKey = "step_identifier";
        public const string AttributeIDKey = "attribute_identifier";
        public const string RecordedAtKey = "recorded_at";
        public const string UserPermalinkKey = "user_permalink";
        public const string EventDataKey = "event_data";
    }

    [JsonObject(MemberSerialization.OptIn)]
    public class ScenarioSessionEvent
    {
        [JsonProperty(PropertyName = ScenarioSessionEventSchema.EventTypeKey)]
        public string EventName { get { return EventData.EventName; } }

        /// <summary>
        /// The constructor does not assign this, so it keeps its default value unless it is set
        /// through the setter afterwards.
        /// </summary>
        [JsonProperty(PropertyName = ScenarioSessionEventSchema.SessionGuidKey)]
        public Guid SessionGUID { get; set; }

        [JsonProperty(PropertyName = ScenarioSessionEventSchema.StepIDKey)]
        public int StepID { get; set; }

        /// <summary>
        /// Nullable, so an envelope can be serialized with a null attribute identifier.
        /// </summary>
        [JsonProperty(PropertyName = ScenarioSessionEventSchema.AttributeIDKey)]
        public int? AttributeID { get; set; }

        [JsonProperty(PropertyName = ScenarioSessionEventSchema.RecordedAtKey)]
        public DateTime RecordedAt { get; set; }

        [JsonProperty(PropertyName = ScenarioSessionEventSchema.UserPermalinkKey)]
        public UserPermaLink UserPermaLink { get; set; }

        /// <summary>
        /// Get-only, so the payload is fixed once the envelope is built.
        /// </summary>
        [JsonProperty(PropertyName = ScenarioSessionEventSchema.EventDataKey)]
        public ScenarioSessionEventData EventData { get; }

        public ScenarioSessionEvent(int stepID, int? attributeID, DateTime recordedAt, UserPermaLink userPermaLink, ScenarioSessionEventData eventData)
        {
            StepID = stepID;
            AttributeID = attributeID;
            RecordedAt = recordedAt;
            UserPermaLink = userPermaLink;
            EventData = eventData;
        }
    }
}
