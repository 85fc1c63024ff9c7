/*
 * Prefixes the node's voice command according to which inset binding sits on the same object, so
 * the phrase names the action the button triggers.
 */
namespace Scope.RemoteAR.UI.Voice
{
    public class VoiceControlInset: VoiceControlButton
    {
        private SelectableInsetPropertyBinding insetPropertyBinding;
        protected override CustomVoiceCommandStrategy CustomCommandStrategy => CustomStrategy;
        
        // Modify base command to match what is being triggered.
        private string CustomStrategy(string voiceCommand)
        {
            if (insetPropertyBinding != null)
            {
                // These are exact type checks, so a subclass of these bindings, or no binding at
                // all, falls through to "Select Inset"; for example, "Map" with an
                // InsetVideoBinding becomes "Play Video Map".
                if (insetPropertyBinding.GetType() == typeof(InsetURLBinding))
                    return $"Open URL {voiceCommand}";
                if (insetPropertyBinding.GetType() == typeof(InsetVideoBinding))
                    return $"Play Video {voiceCommand}";
                if (insetPropertyBinding.GetType() == typeof(AudioBinding))
                    return $"Play Audio {voiceCommand}";
            }

            return $"Select Inset {voiceCommand}";
        }

        // grab property binding used for inset actions
        protected override void Awake() 
        {
            base.Awake();
            insetPropertyBinding = GetComponent<SelectableInsetPropertyBinding>();
        }
    }
}
