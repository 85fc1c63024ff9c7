/*
 * Shared lookups from asset id to loaded audio clips, sprites and textures; the dictionaries are
 * exposed directly for reading and writing.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Scope.BundleLoader
{
	public interface IScenarioMediaCache
	{
		public Dictionary<AssetId, AudioClip> AudioClipLookup { get; }
		public Dictionary<AssetId, Sprite> SpriteLookup { get; }
		public Dictionary<AssetId, Texture2D> TextureLookup { get; }
	}
}
