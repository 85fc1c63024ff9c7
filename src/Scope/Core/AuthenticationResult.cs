/*
 * Declares a parameterless exception for a required update, and an immutable result that pairs
 * user data with the server configuration as raw JSON.
 */
using Newtonsoft.Json.Linq;
using System;

namespace Scope.Core
{
	public class UpdateRequiredException : System.Exception
	{
		public UpdateRequiredException() { }
	}

	public class AuthenticationResult
	{
		public IUserData UserData { get; }

		public JObject ServerConfigurationJSON { get; }

		public AuthenticationResult(IUserData userData, JObject serverConfigurationJSON)
		{
			UserData = userData;
			ServerConfigurationJSON = serverConfigurationJSON;
		}
	}
}
