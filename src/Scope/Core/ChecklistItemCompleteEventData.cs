/*
 * Describes one completed checklist item: its recorded value, who witnessed it and a user name.
 * These are serialized under keys drawn from the schema constants, so writers and readers share
 * one set of names.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Scope.Core
{
    public class ChecklistItemCompleteEventDataSchema
    {
        public const string EventName = "checklist_item_complete";
        public const string ValueKey = "value";
        public const string WitnessesKey = "witnesses";
        public const string UserNameKey = "user_name";
    }

    /// <summary>
    /// Opt-in serialization means only members marked with JsonProperty reach the JSON; EventName
    /// carries no such mark here.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class ChecklistItemCompleteEventData : ScenarioSessionEventData
    {
        public override string EventName
        {
            get { return ChecklistItemCompleteEventDataSchema.EventName; }
        }

        [JsonProperty(PropertyName = ChecklistItemCompleteEventDataSchema.WitnessesKey)]
        public UserPermaLink[] Witnesses { get; set; }

        /// <summary>
        /// A JToken, so the value can be any JSON shape (string, number, object or array) and is
        /// written out as it is.
        /// </summary>
        [JsonProperty(PropertyName = ChecklistItemCompleteEventDataSchema.ValueKey)]
        public JToken Value { get; set; }

        [JsonProperty(PropertyName = ChecklistItemCompleteEventDataSchema.UserNameKey)]
        public string UserName { get; set; }

        public ChecklistItemCompleteEventData(JToken value
        , UserPermaLink[] witnesses
        , string userName)
        {
            Value = value;
            Witnesses = witnesses;
            UserName = userName;
        }
    }
}
