/*
 * Service whose GetConfiguration call returns an IConfiguration.
 */
namespace Scope.Core.NetworkServices
{
    public interface IServerConfigurationProvider : IService
    {
        IConfiguration GetConfiguration();
    }
}
