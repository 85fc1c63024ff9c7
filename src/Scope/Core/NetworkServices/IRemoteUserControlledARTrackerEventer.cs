/*
 * Events for a remote-user-controlled AR tracker being initialized, reinitialized or stopped; none
 * of them carries data.
 */
using System;

namespace Scope.Core.NetworkServices
{
    public interface IRemoteUserControlledARTrackerEventer
    {
        event Action OnTrackerReinitializeEvent;
        event Action OnTrackerInitializeEvent;
        event Action OnTrackerStoppedEvent;
    }
}
