/*
 * Component that, after each step is processed, stops any speech in progress and speaks the
 * current step's "Voice" property through a text-to-speech service set by the static SetService.
 * The service is a shared static, so OnDestroy on any one instance nulls it, and every instance
 * stays silent until SetService is called again.
 */
using UnityEngine;
using UnityEngine.Assertions;

namespace Scope
{
    /// <summary>
    /// Coordinate class between <see cref="ITextToSpeechService"/> and <see cref="ScopeSDK"/>
    /// </summary>
    public class VoiceAPI : MonoBehaviour
    {
        /// <summary>
        /// Step property to use TTS
        /// </summary>
        public static string VOICE_STEP_PROPERTY = "Voice";

        private static ITextToSpeechService service;
        
        public static void SetService(ITextToSpeechService textToSpeechService)
        {
            service = textToSpeechService;
        }

        private void Start()
        {
            ScopeSDK.sdk.PostStepProcessing += OnPostStepProcessing;
        }

        private void OnDestroy()
        {
            if (ScopeSDK.sdk != null)
            {
                ScopeSDK.sdk.PostStepProcessing -= OnPostStepProcessing;
            }

            service = null;
        }
        
        private void OnPostStepProcessing(object sender, PostStepProcessingEventArgs args)
        {
            // Stopping comes before the empty-text check, so a step with no Voice text still
            // silences the previous step's speech.
            service?.Stop();
            var speakText = ScopeSDK.sdk.scopeFlow.CurrentStep.GetProperty(VOICE_STEP_PROPERTY);
            
            if (!string.IsNullOrEmpty(speakText))
            {
                Debug.LogFormat("[TTS] Speaking: {0}", speakText);
                service?.SpeakText(speakText);
            }
        }
    }
}
