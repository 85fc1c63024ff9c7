using System;

namespace Scope.Core
{
    /// <summary>
    /// A base class for session recording dropped frame event args.
    /// </summary>
    public abstract class SessionRecordingStopEventArg : EventArgs
    {
        /// <summary>
        /// A message that describes the reason why recording was stopped.
        /// </summary>
        public abstract string Message { get; }
    }

    /// <summary>
    /// An EventArgs class to encapsulate the event of dropping frames during recording due to running
    /// out of space on disk.
    /// </summary>
    public class OutOfSpaceStopEventArg : SessionRecordingStopEventArg
    {
        /// <see cref="SessionRecordingStopEventArg"/>
        public override string Message
        {
            // The message is constant for each subclass; the subclass type itself tells which
            // limit stopped the recording.
            get { return "Session Recording Storage Space Limit Reached."; }
        }
    }

    /// <summary>
    /// An EventArgs class to encapsulate the event of dropping frames during recording due to reaching the
    /// session recording time limit.
    /// </summary>
    public class TimeLimitReachedStopEventArg : SessionRecordingStopEventArg
    {
        /// <see cref="SessionRecordingStopEventArg"/>
        public override string Message
        {
            // Constant message, as for OutOfSpaceStopEventArg.
            get { return "Session Recording Time Limit Reached."; }
        }
    }
}
