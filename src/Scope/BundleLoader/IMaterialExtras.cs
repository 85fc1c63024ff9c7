using UnityEngine;

namespace Scope.BundleLoader
{
	public interface IMaterialExtras
	{
        /// <summary>
        /// Index into the glTF materials array.
        /// </summary>
        int MaterialIndex { get; }

        string Type { get; }

        // For use with a Scope/Video* shader
        public AssetId VideoAsset { get; }

        // Line render node parameters
        public Color LineColor { get; }
        /// <summary>
        /// Used only for line render materials.
        /// </summary>
        public float LineThickness { get; }
    }
}
