/*
 * Thrown when a requested animation clip cannot be resolved for a node.
 */
using System;

namespace Scope.BundleLoader
{
    public class FailedToGetAnimationClipException : Exception
    {
        public FailedToGetAnimationClipException(string message) : base(message)
        {
        }
    }
}
