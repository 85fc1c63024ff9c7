/*
 * Contract for tracking whether the internet is offline, announcing changes with the new flag, and
 * checking the CMS connection asynchronously.
 */
using System;
using System.Threading.Tasks;

namespace Scope.Core.NetworkServices
{
    public interface IInternetStatus : IService
    {
        bool InternetOffline { get; }
        event Action<bool> InternetOfflineChanged;
        bool IsDone { get; }
        Task<bool> CheckCMSConnection();
    }
}
