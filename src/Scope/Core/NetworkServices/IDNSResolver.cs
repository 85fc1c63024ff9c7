/*
 * Resolves a host name to an array of IP addresses.
 */
using System.Net;

namespace Scope.Core.NetworkServices
{
  public interface IDNSResolver : IService
  {
    IPAddress[] Resolve( string host );
  }
}
