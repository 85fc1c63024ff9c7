/*
 * Reads a metadata file from an unpacked bundle directory through the injected file system and
 * returns its bytes as ASCII text.
 */
using System;
using System.IO;
using System.Text;

namespace Scope.BundleLoader
{
    public class GetMetaDataFromRawFile : IMetaDataExtractorStrategy
    {
        private readonly IFileSystem fileSystem;

        public GetMetaDataFromRawFile(IFileSystem fileSystem)
        {
            this.fileSystem = fileSystem ?? throw new ArgumentNullException(nameof(fileSystem));
        }

        public string Extract(string path, string filename)
        {
            var meta = Path.Combine(path, filename);

            try
            {
                var bytes = fileSystem.ReadAllBytes(meta);
                // Bytes outside the ASCII range decode as question marks instead of failing.
                return Encoding.ASCII.GetString(bytes);
            }
            catch (IOException exception)
            {
                throw new FailedToReadMetadataException($"Failed to get metadata file {filename} in archive {path}", exception);
            }
            catch (SystemException exception)
            {
                // I/O failures and other system failures are wrapped the same way, so callers only
                // need to handle FailedToReadMetadataException.
                throw new FailedToReadMetadataException($"Failed to get metadata file {filename} in archive {path}", exception);
            }
        }
    }
}
