/*
 * Pulls a named metadata file out of a bundle archive through the archivist, decodes it as ASCII
 * text, and wraps read failures in FailedToReadMetadataException.
 */
using System;
using System.IO;
using System.Text;

namespace Scope.BundleLoader
{
    public class GetMetadataAsASCII : IMetaDataExtractorStrategy
    {
        private readonly IArchivist archivist;

        public GetMetadataAsASCII(IArchivist archivist)
        {
            this.archivist = archivist ?? throw new ArgumentNullException(nameof(archivist));
        }

        public string Extract(string path, string filename)
        {
            try
            {
                var bytes = archivist.ReadFileFromArchive(path, filename, null);
                if (bytes == null)
                {
                    // A null read is turned into an IOException subtype so that the catch below
                    // wraps it like any other I/O failure.
                    throw new FileNotFoundException($"Bundle at {path} is empty");
                }
                return Encoding.ASCII.GetString(bytes);
            }
            catch (IOException exception)
            {
                throw new FailedToReadMetadataException(
                    $"Failed to get metadata file {filename} in archive {path}",
                    exception);
            }
            catch (FailedToReadZipFileException exception)
            {
                // Exceptions of other types are not caught here and reach the caller unwrapped.
                throw new FailedToReadMetadataException(
                    $"Failed to get metadata file {filename} in archive {path}",
                    exception);
            }
        }
    }
}
