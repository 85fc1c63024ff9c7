/*
 * Exception the video controller factory throws when a material's video cannot be set up,
 * optionally carrying the lower-level cause.
 */
using System;

namespace Scope.BundleLoader
{
    public class FailedToBuildVideoControllerException : Exception
    {
        public FailedToBuildVideoControllerException(string message) : base(message)
        {
        }

        public FailedToBuildVideoControllerException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
