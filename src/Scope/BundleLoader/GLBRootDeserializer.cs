/*
 * Reads a glTF root from a file through IFileSystem, parsing from the stream's position right
 * after opening. Any failure, including an open error, is wrapped in
 * FailedToDeserializeGLTFException with the original as the inner exception.
 */
using System;
using GLTF;
using GLTF.Schema;

namespace Scope.BundleLoader
{
    public class GLBRootDeserializer : IGLTFRootDeserializer
    {
        private readonly IFileSystem fileSystem;

        public GLBRootDeserializer(IFileSystem fileSystem)
        {
            this.fileSystem = fileSystem ?? throw new ArgumentNullException(nameof(fileSystem));
        }

        public GLTFRoot Deserialize(string filePath)
        {
            try
            {
                using (var stream = fileSystem.OpenReadFile(filePath))
                {
                    GLTFParser.ParseJson(stream, out var root, stream.Position);
                    return root;
                }
            }
            catch (Exception e)
            {
                throw new FailedToDeserializeGLTFException(e.Message, e);
            }
        }
    }
}
