/*
 * A UnityGLTF material map built on the Scope/Basic shader name, with a default maximum LOD of
 * 1000.
 */
using UnityEngine;
using UnityGLTF;

namespace Scope.BundleLoader
{
    public class ScopeBasicMaterialMap : MetalRough2StandardMap
    {
        public ScopeBasicMaterialMap(int MaxLOD = 1000)
            : base("Scope/Basic", MaxLOD)
        {
        }
        protected ScopeBasicMaterialMap(Material m, int MaxLOD = 1000) : base(m, MaxLOD)
        {
        }

        public override IUniformMap Clone()
        {
            // The clone gets its own copy of the material and keeps the shader's maximum LOD. Copy
            // then lets the base class carry its settings over to the new map.
            var scopeMaterial = new ScopeBasicMaterialMap(new Material(_material), _material.shader.maximumLOD);

            Copy(scopeMaterial);

            return scopeMaterial;
        }
    }
}
