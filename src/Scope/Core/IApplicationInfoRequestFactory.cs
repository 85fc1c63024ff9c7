/*
 * Requests application info, carrying a version and download URLs, asynchronously.
 */
using System.Threading.Tasks;

namespace Scope.Core
{
    public interface IApplicationInfoRequestFactory
    {
        Task<IApplicationInfoWebModel> RequestApplicationInfo();
    }
}
