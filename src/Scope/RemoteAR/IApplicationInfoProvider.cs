/*
 * Fetches the application info web model asynchronously and exposes the privacy policy link.
 */
using System.Threading.Tasks;

namespace Scope.RemoteAR
{
    public interface IApplicationInfoProvider : Scope.Core.IService
    {
        Task<Core.IApplicationInfoWebModel> GetApplicationInfo();
        string PrivacyPolicyLink { get; }
    }
}
