/*
 * Reports whether a call is active and the current session, and raises session update events.
 */
using System;

namespace Scope.Core
{
    public interface ICallStateService : IService
    {
        event EventHandler<CallSessionEventArgs> OnCallSessionUpdated;
        bool IsInCall { get; }
        ICallSession CurrentCallSession { get; }
    }
}
