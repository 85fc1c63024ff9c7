using UnityEngine;

namespace Scope
{
    /// <summary>
    /// Used to make GameObject's highlightable by changing their materials.
    /// </summary>
    public interface IHighlightEffectRenderer
    {
        /// <summary>
        /// Enables/disables the Highlight effect for the owning object.
        /// </summary>
        /// 
        /// <param name="value">
        /// A boolean value where True means enable Highlighting and False means
        /// disable Highlighting.
        /// </param>
        void SetEnabled(bool value);

        /// <summary>
        /// Sets the color of the Highlight effect.
        /// </summary>
        /// 
        /// <param name="color">
        /// The color to highlight with.
        /// </param>
        void SetColor(Color color);

        /// <summary>
        /// Sets the alpha of the Highlight effect.
        /// </summary>
        /// 
        /// <param name="alpha">
        /// The amount of transparency to apply to the Highlight effect.
        /// </param>
        void SetAlpha(float alpha);
    }
}
