/*
 * Events raised with UserSessionEventArgs when a user session appears and when an existing one is
 * updated.
 */
using System;

namespace Scope.Core.NetworkServices
{
    public interface IMasterServerSessionProvider{
        event EventHandler<UserSessionEventArgs> NewSession;
        event EventHandler<UserSessionEventArgs> UpdatedSession;
    }
}
