using UnityEngine;

namespace Scope
{
    /// <summary>
    /// Interface defining the default ScopeComponent that all companies/clients can use.
    /// </summary>
    public interface IScopeAssetRenderer
    {
        /// <summary>
        /// Write-only: there is no getter.
        /// </summary>
        Color HighlightColor { set; }
        float Alpha { get; set; }
        Visibility Visibility { get; set; }
        Modality Modality { get; set; }
        Material CustomStandaloneMaterial { get; set; }
        Material CustomDeviceMaterial { get; set; }

        /// <summary>
        /// Creates an alpha transition strategy that works for the current platform.
        /// </summary>
        IColorAnimationStrategy MakeColorAnimationStrategy(global::Scope.Core.ITimeProvider timeProvider);

        /// <summary>
        /// Stores references to all Materials owned by the underlying renderer.
        /// </summary>
        void CloneSharedMaterials();
    }
}
