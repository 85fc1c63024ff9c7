/*
 * Where a service lives: its region number, IP endpoint and hostname.
 */
using System.Net;

namespace Scope.Core.NetworkServices
{
    public interface IServiceLocation
    {
        int Region { get; }
        IPEndPoint IPEndPoint { get; }
        string Hostname { get; }
    }
}
