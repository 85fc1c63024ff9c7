/*
 * TURN server configuration that adds a protocol string to the server settings and the expiring
 * credentials.
 */
namespace Scope.Core.NetworkServices.Turn
{
    public interface ITurnConfiguration : IServerConfiguration, IExpiringServerCredentials
    {
        string Protocol { get; }
    }
}
