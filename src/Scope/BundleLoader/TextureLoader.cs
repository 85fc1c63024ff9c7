using Scope.Core;
using System;
using System.Threading.Tasks;
using UnityEngine;
using UnityGLTF;

namespace Scope.BundleLoader
{
	/// <summary>
	/// Loads from file system synchronously (sortof because async)
	/// </summary>
	public class TextureLoader : AssetLoader<Texture2D>, ITextureLoader
	{
		public TextureLoader(IBundleDirectoryProvider bundleDirectoryProvider, IFileSystem fileSystem, IScenarioMediaCache scenarioMediaCache)
			: base(bundleDirectoryProvider, fileSystem)
		{
			this.scenarioMediaCache = scenarioMediaCache ?? throw new ArgumentNullException("scenarioMediaCache");
		}

		/// <summary>
		/// Checks the shared cache first; a file is read from disk at most once per id while the
		/// cache holds it.
		/// </summary>
		public async override Task<Texture2D> LoadAssetAsync(AssetId id)
		{
			return await LoadTextureAsync(id, nonReadable: false);
		}

		public async Task<Texture2D> LoadTextureAsync(AssetId id, bool nonReadable)
		{
			if (!id.Valid)
			{
				return null;
			}

			if (scenarioMediaCache.TextureLookup.TryGetValue(id, out Texture2D texture))
			{
				return texture;
			}

			try
			{
				var imagePath = GetPath(id);
				var bytes = await fileSystem.ReadAllBytesAsync(imagePath);
				var tex = new Texture2D(
					width: 2, // placeholder size
					height: 2, // placeholder size
					format: DefaultTextureFormatProvider.DefaultTextureFormat,
					mipChain: false
				);
				// LoadImage resizes the 2x2 placeholder to the image's dimensions.
				var success = tex.LoadImage(bytes, markNonReadable: nonReadable);
				if (!success)
				{
					Debug.LogWarning($"Failed to load texture at path {imagePath}");
				}
				// Cached even when decoding failed, so later requests get the same texture rather
				// than retrying. If an overlapping load cached this id first, its texture is used.
				if (scenarioMediaCache.TextureLookup.TryGetValue(id, out Texture2D cached))
				{
					UnityEngine.Object.Destroy(tex);
					return cached;
				}
				scenarioMediaCache.TextureLookup.Add(id, tex);
				return tex;
			}
			catch (Exception exception)
			{
				// Swallow exception because sometimes the file will be missing.
				Debug.LogException(exception);
				// Read or decode errors return null and cache nothing, so the next request tries
				// again.
				return null;
			}
		}

		private readonly IScenarioMediaCache scenarioMediaCache;
	}
}
