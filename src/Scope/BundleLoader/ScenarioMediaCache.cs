/*
 * Holds texture, sprite and audio clip lookups keyed by AssetId. The getter-only dictionaries are
 * created once with the cache, so every caller shares and fills the same instances.
 */
namespace Scope.BundleLoader
{
    using System.Collections.Generic;
    using UnityEngine;

    public class ScenarioMediaCache : IScenarioMediaCache
    {
        public Dictionary<AssetId, Texture2D> TextureLookup { get; } = new Dictionary<AssetId, Texture2D>();
        public Dictionary<AssetId, Sprite> SpriteLookup { get; } = new Dictionary<AssetId, Sprite>();
        public Dictionary<AssetId, AudioClip> AudioClipLookup { get; } = new Dictionary<AssetId, AudioClip>();
    }
}
