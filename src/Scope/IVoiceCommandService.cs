/*
 * Registers, removes and checks handlers for voice command strings.
 */
using Scope.Core;
using System;

namespace Scope
{
	public interface IVoiceCommandService : IService
	{
		void Register(string command, EventHandler handler);
		void Unregister(string command);
		bool IsRegistered(string command);
	}
}
