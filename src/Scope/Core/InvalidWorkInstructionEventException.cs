using System;

namespace Scope.Core
{
    /// <summary>
    /// An exception which is thrown when an event is created without the expected data.
    /// </summary>
    public class InvalidWorkInstructionEventException : Exception { }
}
