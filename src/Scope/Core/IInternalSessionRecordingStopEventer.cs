/*
 * Splits session recording stop handling into an invoker that takes the stop event argument and an
 * eventer that exposes the SessionRecordingStopped event.
 */
using System;

namespace Scope.Core
{
    public interface IInternalSessionRecordingStopEventInvoker : IService
    {
        void Invoke(SessionRecordingStopEventArg stopEventArg);
    }

    public interface IInternalSessionRecordingStopEventer : IService
    {
        event EventHandler<SessionRecordingStopEventArg> SessionRecordingStopped;
    }
}
