/*
 * Service exposing a proxy address and the network credentials for it.
 */
using System.Net;

namespace Scope.Core
{
	public interface IWWWFactory : IService
	{
		string ProxyAddress { get; }
		NetworkCredential ProxyCredentials { get; }
	}
}
