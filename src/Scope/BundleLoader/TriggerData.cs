/*
 * Holds one trigger as read from JSON by Newtonsoft, each property bound to the key constant
 * declared beside it. The target step is stored as a string and exposed through a GUID wrapper.
 * NodeIndex has no key constant and is assigned by the deserializer after conversion.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Scope.BundleLoader
{
    [SuppressMessage("ReSharper", "MemberCanBePrivate.Global")]
    public class TriggerData : ITriggerData
    {
        public const string TYPE_KEY = "type";
        public const string TARGET_STEP_KEY = "targetStep";
        public const string TARGET_OBJECT_KEY = "targetObject";
        public const string TARGET_OBJECT_VISIBILITY_KEY = "targetObjectVisibility";
        public const string CUSTOM_MATERIAL_KEY = "customMaterial";
        public const string PROJECT_LINK_MODE_KEY = "projectLinkMode";
        public const string SCENARIO_ID_KEY = "scenarioId";
        public const string SCENARIO_NAME_KEY = "scenarioName";
        public const string CALLOUT_TRIGGER_KEY = "calloutTrigger";
        public const string URL_KEY = "url";

        [JsonProperty(TYPE_KEY)]
        public TriggerType Type { get; set; }
        
        [JsonProperty(TARGET_STEP_KEY)]
        public string TargetStepAsString { get; set; } // Annoyingly we can't serialize a property of type Guid directly
        public Guid TargetStep // ...so we have to wrap it in this
        {
            get
            {
                try
                {
                    // A null or malformed string makes the constructor throw; the exception is
                    // swallowed and Guid.Empty is returned, so readers never see an exception from
                    // this getter.
                    return new Guid(TargetStepAsString);
                }
                catch
                {
                    return Guid.Empty;
                }
            }
            // Writes the GUID's default hyphenated string form back to the JSON-bound property.
            set => TargetStepAsString = value.ToString();
        }

        [JsonProperty(TARGET_OBJECT_KEY)]
        public int TargetObject { get; set; }

        [JsonProperty(TARGET_OBJECT_VISIBILITY_KEY)]
        public Visibility TargetObjectVisibility { get; set; }
        
        /// <summary>
        /// Null when the key is absent, meaning no custom material.
        /// </summary>
        [JsonProperty(CUSTOM_MATERIAL_KEY)]
        public int? CustomMaterial { get; set; }

        /// <summary>
        /// Read and written as the enum member name rather than its number.
        /// </summary>
        [JsonProperty(PROJECT_LINK_MODE_KEY)] 
        [JsonConverter(typeof(StringEnumConverter))]
        public ProjectLinkMode ProjectLinkMode { get; set; }
        
        [JsonProperty(SCENARIO_ID_KEY)]
        public int ScenarioId { get; set; }
        
        [JsonProperty(SCENARIO_NAME_KEY)]
        public string ScenarioName { get; set; }
        
        [JsonProperty(CALLOUT_TRIGGER_KEY)]
        public bool CalloutTrigger { get; set; }
        
        [JsonProperty(URL_KEY)]
        public string Url { get; set; }
        
        /// <summary>
        /// Index of the node whose extension held this trigger; set by TriggerDataDeserializer.
        /// </summary>
        public int NodeIndex { get; set; }
    }
}
