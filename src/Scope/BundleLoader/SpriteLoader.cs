/*
 * Loads a sprite for an asset id through the scenario media cache. A cached sprite is returned at
 * once; otherwise the texture loader supplies a texture, requested as readable, and a sprite
 * covering the whole texture is built, cached and returned.
 */
using System;
using System.Threading.Tasks;
using Scope.Core;
using UnityEngine;

namespace Scope.BundleLoader
{
	public class SpriteLoader : AssetLoader<Sprite>, ISpriteLoader
	{
		private readonly ITextureLoader textureLoader;
		private readonly IScenarioMediaCache scenarioMediaCache;

		public SpriteLoader(IBundleDirectoryProvider bundleDirectoryProvider, 
			IFileSystem fileSystem,
			ITextureLoader textureLoader,
			IScenarioMediaCache scenarioMediaCache) : base(bundleDirectoryProvider, fileSystem)
		{
			// Both dependencies are required; a null argument throws at construction.
			this.textureLoader = textureLoader ?? throw new ArgumentNullException(nameof(textureLoader));
			this.scenarioMediaCache = scenarioMediaCache ?? throw new ArgumentNullException(nameof(scenarioMediaCache));
		}

		public override async Task<Sprite> LoadAssetAsync(AssetId id)
		{
			if(scenarioMediaCache.SpriteLookup.TryGetValue(id, out Sprite sprite))
			{
				return sprite;
			}

			var texture = await textureLoader.LoadTextureAsync(id, nonReadable: false);

			// A failed texture load returns null and caches nothing, so a later call for the same
			// id tries again.
			if (texture == null) return null;
			if (scenarioMediaCache.SpriteLookup.TryGetValue(id, out sprite)) return sprite;

			// A Vector2.zero pivot puts the pivot at the bottom-left corner; e.g. a 256x128
			// texture yields a 256x128 rect starting at the origin.
			sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), Vector2.zero);
			// An overlapping load of the same id may have cached a sprite while the texture loaded,
			// so the cache is checked again above before Add.
			scenarioMediaCache.SpriteLookup.Add(id, sprite);

			return sprite;
		}
	}

}
