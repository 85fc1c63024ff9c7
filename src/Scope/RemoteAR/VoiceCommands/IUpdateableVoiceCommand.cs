/*
 * Swaps one command string for another and reports its VoiceCommandType.
 */
namespace Scope.RemoteAR.VoiceCommands
{
	public interface IUpdateableVoiceCommand
	{
		void UpdateCommand(string oldCommand, string newCommand);
		VoiceCommandType VoiceCommandType { get; }
	}
}
