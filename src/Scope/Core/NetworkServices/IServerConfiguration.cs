/*
 * Server address and port, plus a failover strategy chosen between NextInstance and ResolveRetry.
 */
namespace Scope.Core.NetworkServices
{
    public enum ServiceFailoverStategy
    {
        NextInstance,
        ResolveRetry
    }

    public interface IServerConfiguration
    {
        string Address { get; }
        ushort Port { get; }
        ServiceFailoverStategy ServiceFailoverStategy { get; }
    }
}
