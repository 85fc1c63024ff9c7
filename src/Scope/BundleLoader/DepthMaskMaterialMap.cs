/*
 * Supplies a material map whose material uses the Scope/Depth Mask shader.
 */
using GLTF;
using UnityEngine;
using UnityGLTF;

namespace Scope.BundleLoader
{
    /// <summary>
    /// A MaterialMap that maps to Scope/Depth Mask
    /// </summary>
    public class DepthMaskMaterialMap : EmptyMaterialMap
    {
        public DepthMaskMaterialMap(int MaxLOD = 1000) : base("Scope/Depth Mask", MaxLOD) { }
        public DepthMaskMaterialMap(Material mat, int MaxLOD = 1000) : base(mat, MaxLOD) { }

        public override IUniformMap Clone()
        {
            // The clone gets its own Material copy, so edits to it leave the source material
            // untouched. Copy then carries over the base map's remaining state.
            var copied = new DepthMaskMaterialMap(new Material(_material), _material.shader.maximumLOD);
            Copy(copied);
            return copied;
        }
    }
}
