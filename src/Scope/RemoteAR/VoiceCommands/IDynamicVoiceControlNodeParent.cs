/*
 * Parent holding voice control nodes, raising OnNodeRegistered when one is registered.
 */
using System;
using System.Collections.Generic;

namespace Scope.RemoteAR.VoiceCommands
{
	public interface IDynamicVoiceControlNodeParent
	{
		IEnumerable<IVoiceControlNode> Nodes { get; }
		event EventHandler<IVoiceControlNode> OnNodeRegistered;
	}
}
