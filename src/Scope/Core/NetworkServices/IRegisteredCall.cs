/*
 * A call with a numeric ID and a done flag; keeping it going and stopping it are both awaitable.
 */
using System.Threading.Tasks;

namespace Scope.Core.NetworkServices
{
    public interface IRegisteredCall
    {
        int CallID { get; }
        bool IsDone { get; }

        Task MaintainCall();
        Task StopCall();
    }
}
