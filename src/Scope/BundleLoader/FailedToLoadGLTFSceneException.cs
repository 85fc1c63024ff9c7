/*
 * Exception for a failed glTF scene load, wrapping the underlying cause.
 */
using System;

namespace Scope.BundleLoader
{
    public class FailedToLoadGLTFSceneException : Exception
    {
        public FailedToLoadGLTFSceneException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
