/*
 * Signals that the glTF stream or scene importer could not be created; the two-argument form keeps
 * the underlying cause.
 */
using System;

namespace Scope.BundleLoader
{
    public class FailedToInitializeGLTFSceneImporterException : Exception
    {
        public FailedToInitializeGLTFSceneImporterException(string message) : base(message)
        {
        }
        
        public FailedToInitializeGLTFSceneImporterException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
