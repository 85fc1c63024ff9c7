/*
 * An exception that carries a service error code string along with its message and an optional
 * inner exception.
 */
using System;

namespace Scope.Core
{
    /// <summary>
    /// An exception for errors relating to services.
    /// </summary>
    public class ServiceException : Exception
    {
        /// <summary>
        /// Only the constructors set this; subclasses such as LoginException compare it against
        /// their own code constants.
        /// </summary>
        public string ErrorCode { get; private set; }

        public ServiceException(string message, string errorCode) : this(message, errorCode, null) { }

        public ServiceException(string message, string errorCode, Exception e) : base(message, e)
        {
            this.ErrorCode = errorCode;
        }
    }
}
