/*
 * Event payload for one contact, set only through its constructor.
 */
using System;

namespace Scope.Core
{
	public class ContactEventArgs : EventArgs
	{
		public ContactEventArgs(IContact contact)
		{
			Contact = contact;
		}
		public IContact Contact { get; private set; }
	}
}
