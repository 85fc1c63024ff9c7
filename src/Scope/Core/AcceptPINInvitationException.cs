using System;

namespace Scope.Core
{
    /// <summary>
    /// An exception for errors relating to accepting PINs.
    /// </summary>
    public class AcceptPINInvitationException : ServiceException
    {
        /// <summary>
        /// Only the overload with an inner exception exists; pass null when there is none.
        /// </summary>
        public AcceptPINInvitationException(string message, string errorCode, Exception e) : base(message, errorCode, e)
        { }
    }
}
