/*
 * Options for showing a modal view: its priority, a callback for when it is dismissed, and voice
 * command focus, which is on by default.
 */
using System;

namespace Scope.Core.UI
{
    public class ModalViewOptions
    {
        public ModalPriority Priority { get; set; }
        public Action Dismissed { get; set; }
        public bool FocusVoiceCommands { get; set; } = true;
    }
}
