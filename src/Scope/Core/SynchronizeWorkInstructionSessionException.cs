using System;

namespace Scope.Core
{
    /// <summary>
    /// An exception which is thrown when a work instruction session is being synced.
    /// </summary>
    public class SynchronizeWorkInstructionSessionException : Exception { }
}
