namespace Scope.BundleLoader
{
    /// <summary>
    /// Interface for extracting the metadata from a bundle.
    /// </summary>
    public interface IBundleMetadataReadStrategy<T>
    {
        /// <summary>
        /// Extracts the Metadata stored in the data
        /// This can be used either for loading the metadata from disk or from the body of a file
        /// </summary>
        /// <param name="data">The data where the metadata is stored</param>
        /// <returns>An object with the metadata</returns>
        BundleMetaData Read(T data);
    }
}
