/*
 * Zeus server configuration that adds a certificate string to the address, port and failover
 * strategy.
 */
namespace Scope.Core.NetworkServices
{
    public interface IZeusConfiguration : IServerConfiguration
    {
        string Certificate { get; }
    }
}
