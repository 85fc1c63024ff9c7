using UnityEngine;

namespace Scope.BundleLoader.Components {
    /// <summary>
    /// Adapter interface for Components that need to read/write Sprites
    /// </summary>
    public interface IComponentSpriteAdapter {
        /// <summary>
        /// Sprite to read from or write to
        /// </summary>
        Sprite Sprite { get; set; }
    }
}
