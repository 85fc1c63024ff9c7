using System;

namespace Scope.Core
{
    /// <summary>
    /// An exception for errors relating to login.
    /// </summary>
    public class LoginException : ServiceException
    {
        // The following are the error codes that the Scope website has defined for login responses.
        public const string INCORRECT_USERNAME_OR_PASSWORD_CODE = "401.1";
        
        /// <summary>
        /// A convenience property to determine if this was an incorrect username exception.
        /// </summary>
        public bool IsIncorrectUsernameOrPassword
        {
            // Exact, case-sensitive string match; a null ErrorCode never matches.
            get { return ErrorCode == INCORRECT_USERNAME_OR_PASSWORD_CODE; }
        }
        
        public LoginException(string message, string errorCode, Exception e) : base(message, errorCode, e)
        { }

        public LoginException(string message, string errorCode) : base(message, errorCode)
        { }
    }
}
