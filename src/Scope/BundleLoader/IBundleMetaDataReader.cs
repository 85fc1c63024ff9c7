using System.Threading.Tasks;
using Scope.Core;

namespace Scope.BundleLoader
{
    /// <summary>
    /// Extracts AR Content and AR Package information from a bundle.
    /// The targeted files can be specified with the strategies.
    /// There are two ways to get metadata: either from the file extension or by opening the gltf and trying
    /// to find the metadata in the body. The former one is obviously much faster.
    /// </summary>
    public interface IBundleMetaDataReader
    {
        /// <summary>
        /// Extracts AR Content and AR Package meta data from a bundle at the specified path
        /// </summary>
        /// <param name="extractionStrategy">Strategy to use to know if a file contains valuable Metadata</param>
        /// <param name="path">Path of the bundle</param>
        /// <returns>The extracted meta data including AR Content and AR Package</returns>
        Task<BundleMetaData> ReadAsync(IMetaDataExtractorStrategy extractionStrategy, string path);
    }
}
