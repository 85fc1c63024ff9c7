/*
 * A uniform map for UnityGLTF material import in which every property setter discards its value,
 * so glTF material data never reaches the wrapped Material. Construction passes straight to
 * BaseMap. Clone builds a new map around a copy of the current material, and Copy adds nothing, so
 * a clone carries over only what the copied Material already holds.
 */
using GLTF.Schema;
using UnityEngine;
using UnityGLTF;

namespace Scope.BundleLoader
{
    /// <summary>
    /// Implements IMetalRoughUniformMap so it can stand where a metallic-roughness map is expected,
    /// while ignoring every value given to it.
    /// </summary>
    public class EmptyMaterialMap : BaseMap, IMetalRoughUniformMap
    {
        /// <summary>
        /// MaxLOD defaults to 1000 in both constructors and is handed to BaseMap unchanged.
        /// </summary>
        public EmptyMaterialMap(string shaderName, int MaxLOD = 1000) : base(shaderName, MaxLOD)
        {
        }

        public EmptyMaterialMap(Material mat, int MaxLOD = 1000) : base(mat, MaxLOD) { }

        /// <summary>
        /// new Material(_material) copies the current material's properties into a separate
        /// instance. The new map's MaxLOD comes from that shader's maximumLOD, not from the value
        /// this map was built with.
        /// </summary>
        public override IUniformMap Clone()
            {
                var map = new EmptyMaterialMap(new Material(_material), _material.shader.maximumLOD);
                Copy(map);
                return map;
            }

        /// <summary>
        /// Empty, so Clone copies no state beyond the Material itself.
        /// </summary>
        protected override void Copy(IUniformMap o) {}

        public override void SetAlphaCutoff(double alphaCutoff) {}

        public override void SetAlphaMode(AlphaMode alphaMode) {}

        /// <summary>
        /// The base color, metallic and roughness members are declared virtual here instead of
        /// overriding, so a subclass can give any of them real behaviour while the rest stay
        /// no-ops.
        /// </summary>
        public virtual void SetBaseColorFactor(Color baseColorFactor) {}

        public virtual void SetBaseColorTexCoord(int baseColorTexCoord) {}

        public virtual void SetBaseColorTexture(Texture baseColorTexture) {}

        public virtual void SetBaseColorXOffset(Vector2 baseColorXOffset) {}

        public virtual void SetBaseColorXRotation(double baseColorXRotation) {}

        public virtual void SetBaseColorXScale(Vector2 baseColorXScale) {}

        public virtual void SetBaseColorXTexCoord(int baseColorXTexCoord) {}

        public override void SetDoubleSided(bool doubleSided) {}

        public override void SetEmissiveFactor(Color emissiveFactor) {}

        public override void SetEmissiveTexCoord(int emissiveTexCoord) {}

        public override void SetEmissiveTexture(Texture emissiveTexture) {}

        public override void SetEmissiveXOffset(Vector2 emissiveXOffset) {}

        public override void SetEmissiveXRotation(double emissiveXRotation) {}

        public override void SetEmissiveXScale(Vector2 emissiveXScale) {}

        public override void SetEmissiveXTexCoord(int EmissiveXTexCoord) {}

        public virtual void SetMetallicFactor(double metallicFactor) {}

        public virtual void SetMetallicRoughnessTexCoord(int metallicRoughnessTexCoord) {}

        public virtual void SetMetallicRoughnessTexture(Texture metallicRoughnessTexture) {}

        public virtual void SetMetallicRoughnessXOffset(Vector2 metallicRoughnessXOffset) {}

        public virtual void SetMetallicRoughnessXRotation(double metallicRoughnessXRotation) {}

        public virtual void SetMetallicRoughnessXScale(Vector2 metallicRoughnessXScale) {}

        public virtual void SetMetallicRoughnessXTexCoord(int metallicroughnessXTexCoord) {}

        public override void SetNormalTexCoord(int normalTexCoord) {}

        public override void SetNormalTexScale(double normalTexScale) {}

        public override void SetNormalTexture(Texture normalTexture) {}

        public override void SetNormalXOffset(Vector2 normalXOffset) {}

        public override void SetNormalXRotation(double normalXRotation) {}

        public override void SetNormalXScale(Vector2 normalXScale) {}

        public override void SetNormalXTexCoord(int normalXTexCoord) {}

        public override void SetOcclusionTexCoord(int occlusionTexCoord) {}

        public override void SetOcclusionTexStrength(double occlusionTexStrength) {}

        public override void SetOcclusionTexture(Texture occlusionTexture) {}

        public override void SetOcclusionXOffset(Vector2 occlusionXOffset) {}

        public override void SetOcclusionXRotation(double occlusionXRotation) {}

        public override void SetOcclusionXScale(Vector2 occlusionXScale) {}

        public override void SetOcclusionXTexCoord(int occlusionXTexCoord) {}

        public virtual void SetRoughnessFactor(double roughnessFactor) {}

        /// <summary>
        /// Like every setter here, it ignores its argument.
        /// </summary>
        public override void SetVertexColorsEnabled(bool vertexColorsEnabled) {}
    }
}
