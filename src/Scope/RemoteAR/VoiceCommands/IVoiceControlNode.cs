/*
 * A node that receives voice commands as strings and can be refreshed; it raises events when it is
 * enabled, disabled or destroyed and when commands are added or removed. VoiceCommandType
 * classifies commands, with CUSTOM_STRING as 0.
 */
using System;

namespace Scope.RemoteAR.VoiceCommands
{
	public enum VoiceCommandType
	{
		CUSTOM_STRING,
		SELECT_FROM_LIST,
		TEXT,
		WILDCARD
	}

	public interface IVoiceControlNode
	{
		void OnCommandReceived(string command);
		event Action<IVoiceControlNode> OnNodeEnable;
		event Action<IVoiceControlNode> OnNodeDisable;
		event Action<IVoiceControlNode> OnNodeDestroy;
		event Action<IVoiceControlNode, string> OnVoiceCommandAdded;
		event Action<IVoiceControlNode, string> OnVoiceCommandRemoved;
		bool IsNodeActive { get; }
		object Context { get; }
		void Refresh();
	}
}
