/*
 * Event payload for a call session, set only through its constructor.
 */
using System;

namespace Scope.Core
{
	public class CallSessionEventArgs : EventArgs
	{
		public CallSessionEventArgs(ICallSession session)
		{
			Session = session;
		}
		public ICallSession Session { get; private set; }
	}
}
