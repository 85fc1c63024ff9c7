using Scope.Core;
using System;
using System.Collections.Generic;

namespace Scope
{
	/// <summary>
	/// Keeps the registered commands and their handlers; a command is taken until unregistered.
	/// Listening for speech is the device's part.
	/// </summary>
	public class VoiceCommandService : IVoiceCommandService
	{
		private readonly Dictionary<string, EventHandler> commands = new Dictionary<string, EventHandler>();

		public void Register(string command, EventHandler handler)
		{
			commands.Add(command, handler ?? throw new ArgumentNullException(nameof(handler)));
		}

		public void Unregister(string command)
		{
			commands.Remove(command);
		}

		public bool IsRegistered(string command)
		{
			return commands.ContainsKey(command);
		}
	}
}
