/*
 * Signals that a bundle's metadata file could not be read, with the underlying exception as its
 * inner exception.
 */
using System;

namespace Scope.BundleLoader
{
    public class FailedToReadMetadataException : Exception
    {
        public FailedToReadMetadataException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
