namespace Scope.BundleLoader
{
    /// <summary>
    /// This interface is used to extract Metadata from a bundle
    /// </summary>
    public interface IMetaDataExtractorStrategy
    {
        /// <summary>
        /// Returns the metadata text found for one file in the bundle, or nothing if the file holds
        /// none.
        /// </summary>
        string Extract(string path, string filename);
    }
}
