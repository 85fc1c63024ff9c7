/*
 * Turns a recognised voice command into a click on the required sibling Button, ignoring the
 * command text, and only while the button is active, enabled and interactable.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Scope.RemoteAR.UI.Voice
{
    [RequireComponent(typeof(Button))]
    public class VoiceControlButton: VoiceControlNode
    {
        private Button button;
        protected virtual void Awake() 
        {
            button = GetComponent<Button>();
        }

        // command to call from the IVoiceControlOnCommandReceived
        public override void OnCommandReceived(string command)
        {
            if (button.isActiveAndEnabled && button.IsInteractable())
            {
                button.onClick.Invoke();
            }
        }

    }
}
