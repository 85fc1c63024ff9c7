/*
 * Holds the private server and the CMS domain, with an event for checking SSO login capability.
 */
using System;

namespace Scope.Core
{
	public interface ICMSConfiguration
	{
		string PrivateServer { get; set; }

		string CMSDomain { get; }

		event Action<string> VerifySSOLoginCapability;

		void SetCMSURL();
	}
}
