/*
 * Exception for bundle loading failures. It can be built empty, around an inner exception whose
 * message it keeps, or from a ScopeBundleErrorMessage's message and exception.
 */
using System;
using GLTF;

namespace Scope.BundleLoader
{
    public class BundleLoadException : Exception
    {
        public BundleLoadException()
        {
        }

        public BundleLoadException(Exception ex) : base(ex.Message, ex)
        {
        }

        public BundleLoadException(ScopeBundleErrorMessage msg) : base(msg.Message, msg.Exception)
        {
        }
    }
}
