/*
 * Event data that carries the IUserSession the event refers to.
 */
using System;
using UdpKit.Interfaces;

namespace Scope.Core.NetworkServices {
	public class UserSessionEventArgs : EventArgs {
	
		public IUserSession UserSession;
	}
}
