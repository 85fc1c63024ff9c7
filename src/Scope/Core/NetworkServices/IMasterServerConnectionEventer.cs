/*
 * Events for master-server state changes, which carry the new MasterServerStates value, and for
 * entering broadcast mode.
 */
using System;

namespace Scope.Core.NetworkServices
{
    public interface IMasterServerConnectionEventer{
        event Action<MasterServerStates> OnMasterStateChanged;
        event Action OnEnterBroadcastMode;
    }
}
