/*
 * Zeus service instance with a certificate string and a flag for whether one is present.
 */
namespace Scope.Core.NetworkServices
{
    public interface IZeusServiceInstance : IServiceInstance, IServiceLocation
    {
        string Certificate { get; }
        bool HasCertificate { get; }
    }
}
