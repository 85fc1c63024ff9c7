/*
 * Reports permission flags for the user and for the current company, with an update event.
 */
using System;

namespace Scope.Core
{
    public interface IPermissionsProvider : IService
    {
        event EventHandler PermissionsUpdated;
        bool IsUserPermitted { get; }
        bool IsUserInCurrentCompanyPermitted { get; }
    }
}
