/*
 * Builds an outline-shader material colored and sized from material extras, and clones it.
 */
using UnityEngine;
using UnityGLTF;

namespace Scope.BundleLoader
{
    public class LineMaterialMap : EmptyMaterialMap
    {
        public LineMaterialMap(IMaterialExtras extras, int MaxLOD = 1000) : base("Outlined/silhouetteScreenSpace", MaxLOD)
        {
            Material.color = extras.LineColor;
            Material.SetFloat("_OutlineThickness", extras.LineThickness);
        }

        public LineMaterialMap(Material mat, int MaxLOD = 1000) : base(mat, MaxLOD) { }

        public override IUniformMap Clone()
        {
            // The clone keeps the shader's maximum LOD but gets its own Material copy, so changes
            // to it do not reach the original.
            var clone = new LineMaterialMap(new Material(_material), _material.shader.maximumLOD);
            Copy(clone);
            return clone;
        }
    }
}
