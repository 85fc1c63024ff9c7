using System;

using Scope.Core;

using UnityEngine;

namespace Scope
{
    /// <summary>
    /// A service that provides the rendering of a sphere highlight effect with a glow.
    /// </summary>
    public interface IHighlightSphereEffectService : IService
    {
        /// <summary>
        /// Register the highlight's data to be rendered.
        /// </summary>
        /// <param name="obj">the key for the highlight</param>
        /// <param name="highlight">the highlight data</param>
        void RegisterHighlight(System.Object obj, Highlight highlight);

        /// <summary>
        /// Unregister the highlitgh sphere to be rendered.
        /// </summary>
        /// <param name="obj">the key for the highlight</param>
        void UnregisterHighlight(System.Object obj);

        /// <summary>
        /// Toggle the currently rendered highlight state.
        /// </summary>
        /// <param name="renderer">the key for the highlight</param>
        /// <param name="newEnabledState">the new enabled state</param>
        void ToggleHighlight(System.Object renderer, bool newEnabledState);

        /// <summary>
        /// Render the highlight effect for the specific target highlight.
        /// </summary>
        /// <param name="key">the key for the highlight</param>
        /// <param name="factor">the the effect's current transition factor to render with</param>
        void RenderHighlightEffect(System.Object key, float factor);
    }
}
