/*
 * Maps glTF base-color material inputs onto Unity materials that use the Scope/Diffuse family of
 * shaders. ScopeDiffuseMap writes the texture, tiling and color to _MainTex and _Color. It keeps
 * offset and scale in fields so the V offset can be recomputed whenever either one changes. Each
 * subclass only picks its shader by name and overrides Clone so the copy keeps its concrete type,
 * and the Mask variants also write _Cutoff. Clone copies the material first, then Copy carries
 * over the base state and the two tiling fields.
 */
using UnityEngine;
using UnityGLTF;

namespace Scope.BundleLoader
{
    public class ScopeDiffuseMap : EmptyMaterialMap
    {
        public ScopeDiffuseMap(int MaxLOD = 1000)
            : base("Scope/Diffuse", MaxLOD)
        {
        }

        public ScopeDiffuseMap(Material mat, int MaxLOD = 1000)
            : base(mat, MaxLOD)
        {
        }

        protected ScopeDiffuseMap(string shaderName, int MaxLOD = 1000)
            : base(shaderName, MaxLOD)
        {
        }

        public override IUniformMap Clone()
        {
            // The clone gets its own copy of the material, and the source shader's maximumLOD is
            // passed as MaxLOD instead of the default 1000.
            var clone = new ScopeDiffuseMap(new Material(_material), _material.shader.maximumLOD);
            Copy(clone);

            return clone;
        }

        /// <summary>
        /// Stored so SetBaseColorXOffset can recompute the flipped offset from the current scale,
        /// and so Copy can carry both values to a clone.
        /// </summary>
        private Vector2 baseColorXOffset = new Vector2(0f, 0f);
        private Vector2 baseColorXScale = new Vector2(1f, 1f);

        protected override void Copy(IUniformMap o)
        {
            base.Copy(o);

            // Every Clone in this file creates a ScopeDiffuseMap or one of its subclasses, so this
            // throw is reached only if Copy is handed another map type or null.
            if (o is ScopeDiffuseMap map)
            {
                map.baseColorXOffset = baseColorXOffset;
                map.baseColorXScale = baseColorXScale;
            }
            else
            {
                throw new System.InvalidOperationException($"Expected type {nameof(ScopeDiffuseMap)}, but got type {o?.GetType()}");
            }
        }

        public override void SetBaseColorTexture(Texture baseColorTexture)
        {
            _material.SetTexture("_MainTex", baseColorTexture);
        }

        public override void SetBaseColorXOffset(Vector2 baseColorXOffset)
        {
            this.baseColorXOffset = baseColorXOffset;

            // Makes the V offset count from the opposite edge of the texture: y becomes 1 -
            // scale.y - offset.y, and x passes through. With scale (1, 0.5) and offset (0, 0.25),
            // the material gets (0, 1 - 0.5 - 0.25) = (0, 0.25).
            var inverted = new Vector2(baseColorXOffset.x, 1f - baseColorXScale.y - baseColorXOffset.y);
            _material.SetTextureOffset("_MainTex", inverted);
        }

        public override void SetBaseColorXScale(Vector2 baseColorXScale)
        {
            // The stored offset is re-applied after the scale is set, so the flipped V offset is
            // right whichever setter runs first. Without this, an offset set before the scale
            // would keep the value computed from the old scale.
            this.baseColorXScale = baseColorXScale;

            _material.SetTextureScale("_MainTex", baseColorXScale);

            // better to do it here than with upstream aux data / float data / hash mechanism
            SetBaseColorXOffset(baseColorXOffset);
        }

        /// <summary>
        /// Color.gamma converts the factor from linear to gamma space before it is written to
        /// _Color.
        /// </summary>
        public override void SetBaseColorFactor(Color baseColorFactor)
        {
            // note!: GLTF uses linear color, SRGB, very confusing
            _material.SetColor("_Color", baseColorFactor.gamma);
        }
    }

    public class ScopeDiffuseBlendMap : ScopeDiffuseMap
    {
        public ScopeDiffuseBlendMap(int MaxLOD = 1000)
            : base("Scope/Diffuse Blend", MaxLOD)
        {
        }

        public ScopeDiffuseBlendMap(Material mat, int MaxLOD = 1000)
            : base(mat, MaxLOD)
        {
        }

        /// <summary>
        /// Overridden so the clone is a ScopeDiffuseBlendMap; the inherited Clone would return a
        /// plain ScopeDiffuseMap with the copied material.
        /// </summary>
        public override IUniformMap Clone()
        {
            var clone = new ScopeDiffuseBlendMap(new Material(_material), _material.shader.maximumLOD);
            Copy(clone);

            return clone;
        }
    }

    public class ScopeDiffuseMaskMap : ScopeDiffuseMap
    {
        public ScopeDiffuseMaskMap(int MaxLOD = 1000)
            : base("Scope/Diffuse Mask", MaxLOD)
        {
        }

        public ScopeDiffuseMaskMap(Material mat, int MaxLOD = 1000)
            : base(mat, MaxLOD)
        {
        }

        /// <summary>
        /// Writes the alpha-test threshold to the shader's _Cutoff property, narrowed from double
        /// to float.
        /// </summary>
        public override void SetAlphaCutoff(double alphaCutoff)
        {
            Material.SetFloat("_Cutoff", (float)alphaCutoff);
        }

        public override IUniformMap Clone()
        {
            var clone = new ScopeDiffuseMaskMap(new Material(_material), _material.shader.maximumLOD);
            Copy(clone);

            return clone;
        }
    }

    public class ScopeDiffuseUnlitMap : ScopeDiffuseMap
    {
        public ScopeDiffuseUnlitMap(int MaxLOD = 1000)
            : base("Scope/Diffuse Unlit", MaxLOD)
        {
        }

        public ScopeDiffuseUnlitMap(Material mat, int MaxLOD = 1000)
            : base(mat, MaxLOD)
        {
        }

        public override IUniformMap Clone()
        {
            var clone = new ScopeDiffuseUnlitMap(new Material(_material), _material.shader.maximumLOD);
            Copy(clone);

            return clone;
        }
    }

    public class ScopeDiffuseUnlitBlendMap : ScopeDiffuseMap
    {
        public ScopeDiffuseUnlitBlendMap(int MaxLOD = 1000)
            : base("Scope/Diffuse Unlit Blend", MaxLOD)
        {
        }

        public ScopeDiffuseUnlitBlendMap(Material mat, int MaxLOD = 1000)
            : base(mat, MaxLOD)
        {
        }

        public override IUniformMap Clone()
        {
            var clone = new ScopeDiffuseUnlitBlendMap(new Material(_material), _material.shader.maximumLOD);
            Copy(clone);

            return clone;
        }
    }

    public class ScopeDiffuseUnlitMaskMap : ScopeDiffuseMap
    {
        public ScopeDiffuseUnlitMaskMap(int MaxLOD = 1000)
            : base("Scope/Diffuse Unlit Mask", MaxLOD)
        {
        }

        public ScopeDiffuseUnlitMaskMap(Material mat, int MaxLOD = 1000)
            : base(mat, MaxLOD)
        {
        }

        public override void SetAlphaCutoff(double alphaCutoff)
        {
            Material.SetFloat("_Cutoff", (float)alphaCutoff);
        }

        public override IUniformMap Clone()
        {
            var clone = new ScopeDiffuseUnlitMaskMap(new Material(_material), _material.shader.maximumLOD);
            Copy(clone);

            return clone;
        }
    }
}
