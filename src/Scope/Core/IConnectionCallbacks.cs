/*
 * Connection lifecycle events: connecting, connected and reconnected carry the call direction,
 * while disconnected carries the session change reason.
 */
using System;

namespace Scope.Core
{
    public interface IConnectionCallbacks
    {
        event Action<CallDirection> OnConnecting;
        event Action<CallDirection> OnConnected;
        event Action<CallDirection> OnReconnected;
        event Action<CallSessionChange> OnDisconnected;
        event Action OnCallSessionReconnecting;
    }
}
