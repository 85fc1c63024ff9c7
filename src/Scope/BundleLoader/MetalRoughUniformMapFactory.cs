/*
 * Chooses the shader uniform map for each glTF material from the type string in its extras. Create
 * falls back to the shared standard extras when a material has none. It then maps each known type
 * to a map class, and the diffuse and diffuse-unlit types are further split by alpha mode. Unknown
 * types and alpha modes are logged as errors and fall back to a default rather than failing the
 * load.
 */
using GLTF.Schema;
using System;
using UnityEngine;
using UnityGLTF;

namespace Scope.BundleLoader
{
    public class MetalRoughUniformMapFactory : IMetalRoughUniformMapFactory
    {
        private readonly IMaterialExtrasDeserializer materialExtrasDeserializer;

        public MetalRoughUniformMapFactory(IMaterialExtrasDeserializer materialExtrasDeserializer)
        {
            this.materialExtrasDeserializer = materialExtrasDeserializer ?? throw new ArgumentNullException(nameof(materialExtrasDeserializer));
        }

        /// <summary>
        /// Creates a MetalRoughUniformMap object instance for the given GLTFMaterial.
        /// Creates instance based on the material type in the material extras.
        /// The video material type creates a ScopeDiffuseUnlitBlendMap.
        /// </summary>
        public IMetalRoughUniformMap Create(GLTFMaterial material, int materialIndex, int maximumLOD)
        {
            // The material index matters only to the deserializer, which stamps it on the extras.
            var extras = material.Extras == null
                            ? MaterialExtras.DEFAULT
                            : materialExtrasDeserializer.Deserialize(material.Extras, materialIndex);

            // String cases match exactly and case-sensitively; a null or unknown type reaches the
            // fallback below. For example, "Diffuse" with a capital D logs an error and yields the
            // standard map.
            switch (extras.Type)
            {
                case MaterialExtras.MaterialTypes.VIDEO:
                    // Video materials always get the unlit blend map, whatever their alpha mode.
                    return new ScopeDiffuseUnlitBlendMap(maximumLOD);
                case MaterialExtras.MaterialTypes.DEPTH_MASK:
                    return new DepthMaskMaterialMap(maximumLOD);
                case MaterialExtras.MaterialTypes.DIFFUSE_UNLIT:
                    return GetDiffuseUnlitMapForAlphaMode(material.AlphaMode, maximumLOD);
                case MaterialExtras.MaterialTypes.DIFFUSE:
                    return GetDiffuseMapForAlphaMode(material.AlphaMode, maximumLOD);
                case MaterialExtras.MaterialTypes.STANDARD:
                    return new MetalRough2StandardMap(maximumLOD);
                case MaterialExtras.MaterialTypes.LINE:
                    // The line map takes the extras themselves to read the line color and
                    // thickness.
                    return new LineMaterialMap(extras, maximumLOD);
                default:
                    break;
            }

            Debug.LogError($"Unsupported material type {extras.Type}. Defaulting to Unity Standard Shader.");
            return new MetalRough2StandardMap(maximumLOD);
        }

        private IMetalRoughUniformMap GetDiffuseMapForAlphaMode(AlphaMode alphaMode, int maximumLOD)
        {
            // For example, a diffuse material with alpha mode MASK gets ScopeDiffuseMaskMap.
            switch (alphaMode)
            {
                case AlphaMode.OPAQUE:
                    return new ScopeDiffuseMap(maximumLOD);
                case AlphaMode.MASK:
                    return new ScopeDiffuseMaskMap(maximumLOD);
                case AlphaMode.BLEND:
                    return new ScopeDiffuseBlendMap(maximumLOD);
                // Reached only for an alpha mode value outside the three named ones.
                default:
                    Debug.LogError($"Unsupported alpha mode {alphaMode} for Diffuse material. Defaulting to Diffuse Blend Shader");
                    return new ScopeDiffuseBlendMap(maximumLOD);
            }
        }

        private IMetalRoughUniformMap GetDiffuseUnlitMapForAlphaMode(AlphaMode alphaMode, int maximumLOD)
        {
            switch (alphaMode)
            {
                case AlphaMode.OPAQUE:
                    return new ScopeDiffuseUnlitMap(maximumLOD);
                case AlphaMode.MASK:
                    return new ScopeDiffuseUnlitMaskMap(maximumLOD);
                case AlphaMode.BLEND:
                    return new ScopeDiffuseUnlitBlendMap(maximumLOD);
                default:
                    Debug.LogError($"Unsupported alpha mode {alphaMode} for Diffuse Unlit material. Defaulting to Diffuse Unlit Blend Shader");
                    return new ScopeDiffuseUnlitBlendMap(maximumLOD);
            }
        }
    }
}
