/*
 * Generic asynchronous loader that returns an asset of type Asset for an AssetId.
 */
using System.Threading.Tasks;

namespace Scope.BundleLoader
{
	public interface IAssetLoader<Asset>
	{
		Task<Asset> LoadAssetAsync(AssetId id);
	}
}
