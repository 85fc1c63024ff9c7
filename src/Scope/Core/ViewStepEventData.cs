/*
 * Event data recording a step view, carrying the navigation source as text and the users who
 * witnessed it.
 */
using Newtonsoft.Json;

namespace Scope.Core
{
    public class ViewStepEventDataSchema
    {
        public const string EventName = "view_step";
        public const string SourceKey = "source";
        public const string WitnessesKey = "witnesses";
    }

    [JsonObject(MemberSerialization.OptIn)]
    public class ViewStepEventData : ScenarioSessionEventData
    {
        public override string EventName
        {
            get { return ViewStepEventDataSchema.EventName; }
        }

        [JsonProperty(PropertyName = ViewStepEventDataSchema.WitnessesKey)]
        public UserPermaLink[] Witnesses { get; set; }

        /// <summary>
        /// A public field rather than a property, which opt-in serialization still writes because
        /// it is marked. It holds the source's ToString result, taken once at construction.
        /// </summary>
        [JsonProperty(PropertyName = ViewStepEventDataSchema.SourceKey)]
        public string Source;

        public ViewStepEventData(NavigationSource navigationSource, UserPermaLink[] witnesses)
        {
            Source = navigationSource.ToString();
            Witnesses = witnesses;
        }
    }
}
