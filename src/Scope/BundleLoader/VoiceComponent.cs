/*
 * Step UI component that exposes text for speech. The text comes from a template read from JSON
 * and resolved through the UI variables service. InitializeAsync subscribes to the template, and
 * each resolved value replaces the stored text; CleanUp removes that subscription.
 */
using System.Threading.Tasks;
using Newtonsoft.Json;
using Scope.Core;

namespace Scope.BundleLoader
{
    /// <summary>
    /// Opt-in serialization means only members marked JsonProperty are read from JSON, which here
    /// is just the template under key "Voice".
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    [StepUIComponent(COMPONENT_NAME)]
    public class VoiceComponent : IVoiceComponent
    {
        /// <summary>
        /// Until the first resolved value arrives, the raw template text is returned.
        /// </summary>
        public string TextToSpeak => textToSpeak ?? VoiceTemplate.Value;

        public const string COMPONENT_NAME = "Voice";
        public const string VOICE_KEY = "Voice";

        [JsonProperty(VOICE_KEY)]
        public StepUIComponentProperty<string> VoiceTemplate { get; set; }

        private string textToSpeak;
        private IUIVariables uiVariables;

        public Task InitializeAsync(StepUIComponentDependencies dependencies)
        {
            uiVariables = dependencies.UIVariables;

            if (VoiceTemplate.Value != null)
            {
                uiVariables.Subscribe(VoiceTemplate.Value, this, resolved => textToSpeak = resolved);
            }

            return Task.CompletedTask;
        }

        public void CleanUp()
        {
            if (VoiceTemplate.Value != null)
            {
                // The null-conditional call covers CleanUp being called before InitializeAsync.
                uiVariables?.Unsubscribe(this);
            }
        }
    }
}
