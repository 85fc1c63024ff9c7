/*
 * Loads a glTF root from a file through the injected file system. Any failure while opening,
 * reading or parsing comes out as FailedToDeserializeGLTFException, so callers only have to catch
 * one type.
 */
using GLTF.Schema;
using System;
using System.IO;

namespace Scope.BundleLoader
{
    /// <summary>
    /// The two-argument constructor keeps the underlying failure as InnerException.
    /// </summary>
    public class FailedToDeserializeGLTFException : Exception
    {
        public FailedToDeserializeGLTFException(string message) : base(message)
        {

        }
        
        public FailedToDeserializeGLTFException(string message, Exception innerException) : base(message, innerException)
        {

        }
    }
    
    public class GLTFRootDeserializer : IGLTFRootDeserializer
    {
        private readonly IFileSystem fileSystem;

        public GLTFRootDeserializer(IFileSystem fileSystem)
        {
            this.fileSystem = fileSystem ?? throw new ArgumentNullException(nameof(fileSystem));
        }

        public GLTFRoot Deserialize(string filePath)
        {
            try
            {
                // The using declarations dispose the reader and then the stream when the method
                // exits, which is after Deserialize has consumed the text.
                using var fileStream = fileSystem.OpenReadFile(filePath);
                using var gltfReader = new StreamReader(fileStream);
                return GLTFRoot.Deserialize(gltfReader);
            }
            catch (Exception e)
            {
                // Reuses the original message and attaches the cause so its stack trace is kept.
                throw new FailedToDeserializeGLTFException(e.Message, e);
            }
        }
    }
}
