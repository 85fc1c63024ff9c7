/*
 * Requests a Location web model asynchronously.
 */
using System.Threading.Tasks;
using Scope.WebModels;

namespace Scope.Core
{
    public interface ILocationRequestFactory : IService
    {
        Task<Location> GetLocation();
    }
}
