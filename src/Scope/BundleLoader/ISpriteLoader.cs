using UnityEngine;

namespace Scope.BundleLoader
{
	/// <summary>
	/// Loads a bundle image as a sprite covering the whole texture.
	/// </summary>
	public interface ISpriteLoader : IAssetLoader<Sprite>
	{
	}
}
