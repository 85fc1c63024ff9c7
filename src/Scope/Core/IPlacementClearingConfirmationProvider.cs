/*
 * Confirms placement clearing asynchronously, returning a placement clear result.
 */
using System.Threading.Tasks;

namespace Scope.Core
{
    public interface IPlacementClearingConfirmationProvider : IService, IServiceImplementer
    {
        Task<PlacementClearResult> ConfirmPlacementClearStatus();
    }
}
