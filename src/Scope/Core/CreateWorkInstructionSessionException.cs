using System;


namespace Scope.Core
{
    /// <summary>
    /// <see cref="Exception"/> thrown when a created <see cref="IWorkInstructionSession"/> is null.
    /// </summary>
    public class CreateWorkInstructionSessionException : Exception
    {
        /// <summary>
        /// Create a new <see cref="CreateWorkInstructionSessionException"/>.
        /// </summary>
        public CreateWorkInstructionSessionException()
        {
        }
    }
}
