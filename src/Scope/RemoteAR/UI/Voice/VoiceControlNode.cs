using System;
using Scope.RemoteAR.VoiceCommands;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Scope.RemoteAR.UI.Voice
{
    public abstract class VoiceControlNode : MonoBehaviour, IVoiceControlNode, IUpdateableVoiceCommand
    {
        protected delegate string CustomVoiceCommandStrategy(string command);

        // Determines which property to use when registering with the voice manager
        [SerializeField]
        public VoiceCommandType voiceCommandType;

        // Select a command added through voice manger
        [SerializeField]
        public AvailableVoiceCommands selectedCommandFromList;

        // Add a custom command to utilize
        [SerializeField]
        public string voiceCommand; 
        
        // Utilize text field as voice command
        [SerializeField]
        [Tooltip("You can only use ONE of textField or textMeshProField")]
        public Text textField;
        
        // Utilize text meshpro as voice command
        [SerializeField]
        [Tooltip("You can only use ONE of textField or textMeshProField")]
        public TMP_Text textMeshProField;
        
        // derived IVoiceControlNode behavior for voice control to execute on matching command
        public abstract void OnCommandReceived(string command);

        // IVoiceControl load/unload events
        public event Action<IVoiceControlNode> OnNodeEnable;
        public event Action<IVoiceControlNode> OnNodeDisable;
        public event Action<IVoiceControlNode> OnNodeDestroy;
        public event Action<IVoiceControlNode, string> OnVoiceCommandAdded;
        public event Action<IVoiceControlNode, string> OnVoiceCommandRemoved;
        
        protected virtual CustomVoiceCommandStrategy CustomCommandStrategy => null;
        
        public bool IsNodeActive => gameObject.activeInHierarchy;
        public VoiceCommandType VoiceCommandType => voiceCommandType;
        /// <summary>
        /// textField wins when both are assigned. With neither assigned, this gives an empty
        /// string.
        /// </summary>
        public string TextFieldString => textField != null? textField.text : textMeshProField != null? textMeshProField.text : string.Empty;

        // local command calculated from selected type.  Use the provided Command Strategies to handle the differences.
        protected string VoiceCommand
        {
            get
            {
                // all strategies must implement the same signature to be callable (for speed) from same context
                var strategy = commandStrategies[(int) voiceCommandType];
                // voiceCommandType indexes commandStrategies, so the array order must follow the
                // enum's numeric values. A value outside the array throws.
                var command = strategy(voiceCommand, TextFieldString, selectedCommandFromList.ToString());
                // The custom strategy wraps the result. For example, an inset turns "Manual" into
                // "Play Video Manual".
                return CustomCommandStrategy == null ? command : CustomCommandStrategy(command);
            }
        }
        
        // voice manager uses this to pass command strings back to this behavior
        public void UpdateCommand(string oldCommand, string newCommand)
        {
            // Empty commands raise no events, but lastRegisteredCommand is still overwritten, even
            // with null.
            if (!string.IsNullOrEmpty(oldCommand))
                OnVoiceCommandRemoved?.Invoke(this, oldCommand);
            if (!string.IsNullOrEmpty(newCommand))
                OnVoiceCommandAdded?.Invoke(this, newCommand);
            lastRegisteredCommand = newCommand;
            // Once the manager has pushed a command, Start no longer registers one.
            isUpdated = true;
        }

        // manually update the returned voice command (i.e Text Meshpro text was changed). 
        public void Refresh()
        {
            // Until the first registration succeeds, Refresh only retries it through OnEnable.
            if (!initialized)
            {
                if (isActiveAndEnabled) OnEnable();
                return;
            }

            if (isActiveAndEnabled)
            {
                // Re-raises disable and enable so listeners see the node again before the command
                // changes.
                OnDisable();
                OnEnable();

                var command = VoiceCommand;
                if (command != lastRegisteredCommand)
                    UpdateCommand(lastRegisteredCommand, command);
            }
        }
        
        // behavior context used for VoiceLoader args.
        public object Context { get; set; } = DefaultContext;
        /// <summary>
        /// Shared sentinel that marks a node with no explicit context.
        /// </summary>
        public static readonly object DefaultContext = new object();

        protected delegate string VoiceCommandStrategy(string customCommand, string textFieldString, string commandFromList);
        private static readonly VoiceCommandStrategy[] commandStrategies = new VoiceCommandStrategy[]
        {
            CustomStringStrategy,
            CommandFromListStrategy,
            TextFieldStrategy,
            WildCardStrategy
        };

        // tell the api this command has been added (do not refresh since manger may not be loaded)
        private void Start()
        {
            // Start also runs from OnEnable. This guard stops re-registering after the manager has
            // already set a command.
            if (isUpdated)
                return;
            
            // Registration happens only when someone listens. Otherwise initialized stays false,
            // and later OnEnable or Refresh calls try again.
            if (OnVoiceCommandAdded != null)
            {
                lastRegisteredCommand = VoiceCommand;
                OnVoiceCommandAdded(this, lastRegisteredCommand);
                initialized = true;
            }
        }

        // monitors that the property string has stayed the same.  If it changes we've registered the update so refresh 
        private void OnEnable()
        {
            if (!initialized)
                Start();
            OnNodeEnable?.Invoke(this);
        }

        private void Update()
        {
            // VoiceCommand is rebuilt every frame, so a change in the text field is picked up
            // without calling Refresh.
            if(lastRegisteredCommand != VoiceCommand)
                Refresh();
        }
        
        // remove from manger and tell it to refresh in case others are displaying the same command
        private void OnDisable()
        {
            OnNodeDisable?.Invoke(this);
        }

        private void OnDestroy()
        {
            OnNodeDestroy?.Invoke(this);
        }
        
        // custom commands from editor only available for now
        private static string CustomStringStrategy(string customCommand, string textFieldString, string commandFromList)
        {
            return customCommand;
        }

        // handle three-state string for voice command (lockText, dropDown, customCommand)
        private static string CommandFromListStrategy(string customCommand, string textFieldString, string commandFromList)
        {
            // For example, Next_Step becomes "Next Step".
            return commandFromList.Replace("_", " ");
        }

        private static string TextFieldStrategy(string customCommand, string textFieldString, string commandFromList)
        {
            return textFieldString;
        }
        
        private static string WildCardStrategy(string customCommand, string textFieldString, string commandFromList)
        {
            // For example, "Open" with "Manual" gives "Open Manual". An empty text field leaves a
            // trailing space.
            return $"{customCommand} {textFieldString}";
        }
        
        private bool isUpdated;
        private bool initialized;
        private string lastRegisteredCommand;
    }
    
}
