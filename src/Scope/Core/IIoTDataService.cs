/*
 * Service that connects to a URI with a list of subscription keys, and disconnects.
 */
using System.Collections.Generic;

namespace Scope.Core
{
	public interface IIoTDataService : IService
	{
		void Connect(string uri, List<string> subscriptionKeys);
		void Disconnect();
	}
}
