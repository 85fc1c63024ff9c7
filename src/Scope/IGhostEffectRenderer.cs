using UnityEngine;

namespace Scope
{
    /// <summary>
    /// Contains the Materials that comprise a Ghosted effect.
    /// </summary>
    public interface IGhostEffectRenderer
    {
        /// <summary>
        /// Sets the transparency of all Materials making up the Ghost effect.
        /// </summary>
        /// 
        /// <param name="alpha">
        /// The amount of transparency to give each Material.
        /// </param>
        void SetAlpha(float alpha);

        /// <summary>
        /// Gets the set of Materials making up the Ghost effect.
        /// </summary>
        Material[] GhostMaterials { get; }

        /// <summary>
        /// Enables the Ghost effect for the parent GameObject.
        /// </summary>
        void Enable();

        /// <summary>
        /// Disables the Ghost effect for the parent GameObject.
        /// </summary>
        void Disable();
    }
}
