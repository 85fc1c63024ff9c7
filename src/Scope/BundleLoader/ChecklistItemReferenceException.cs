/*
 * Declares an exception type whose only constructor takes a message and passes it to the base
 * Exception.
 */
using System;

namespace Scope.BundleLoader
{
    public class ChecklistItemReferenceException : Exception
    {
        public ChecklistItemReferenceException(string message) : base(message) { }
    }
}
