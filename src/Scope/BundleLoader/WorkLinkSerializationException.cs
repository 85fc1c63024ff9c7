/*
 * Raised when JSON cannot become the requested type: missing members, wrong token kinds or unknown
 * _type names.
 */
using System;

namespace Scope.BundleLoader
{
    public class WorkLinkSerializationException : Exception
    {
        public WorkLinkSerializationException() { }

        public WorkLinkSerializationException(string message) : base(message) { }

        public WorkLinkSerializationException(string message, Exception inner) : base(message, inner) { }
    }
}
