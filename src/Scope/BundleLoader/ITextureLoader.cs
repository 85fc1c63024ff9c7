/*
 * Texture loader that adds an overload choosing whether the loaded texture stays readable.
 */
using System.Threading.Tasks;
using UnityEngine;

namespace Scope.BundleLoader
{
	public interface ITextureLoader : IAssetLoader<Texture2D>
	{
		public Task<Texture2D> LoadTextureAsync(AssetId id, bool nonReadable);
	}
}
