namespace Scope.BundleLoader
{
	/// <summary>
	/// Resolves a bundle AssetId into the path of its file on disk.
	/// </summary>
	public interface IAssetFilePathProvider : IAssetLoader<string>
	{
	}
}
