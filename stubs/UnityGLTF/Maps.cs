// Stand-in for the glTF importer's material maps (UnityGLTF): they turn glTF material values into properties of an engine material.
using GLTF.Schema;
using UnityEngine;

namespace UnityGLTF
{
	/// <summary>Sets the glTF material values shared by every material model on one engine material.</summary>
	public interface IUniformMap
	{
		Material Material { get; }
		void SetAlphaMode(AlphaMode alphaMode);
		void SetAlphaCutoff(double alphaCutoff);
		void SetDoubleSided(bool doubleSided);
		void SetNormalTexture(Texture normalTexture);
		void SetNormalTexScale(double normalTexScale);
		void SetNormalXOffset(Vector2 normalXOffset);
		void SetNormalXScale(Vector2 normalXScale);
		void SetOcclusionTexture(Texture occlusionTexture);
		void SetOcclusionTexStrength(double occlusionTexStrength);
		void SetOcclusionXOffset(Vector2 occlusionXOffset);
		void SetOcclusionXScale(Vector2 occlusionXScale);
		void SetEmissiveTexture(Texture emissiveTexture);
		void SetEmissiveFactor(Color emissiveFactor);
		void SetEmissiveXOffset(Vector2 emissiveXOffset);
		void SetEmissiveXScale(Vector2 emissiveXScale);
	}

	/// <summary>The metallic-roughness values of a glTF material.</summary>
	public interface IMetalRoughUniformMap : IUniformMap
	{
		void SetBaseColorFactor(Color baseColorFactor);
		void SetBaseColorTexture(Texture baseColorTexture);
		void SetBaseColorXOffset(Vector2 baseColorXOffset);
		void SetBaseColorXScale(Vector2 baseColorXScale);
		void SetMetallicFactor(double metallicFactor);
		void SetRoughnessFactor(double roughnessFactor);
		void SetMetallicRoughnessTexture(Texture metallicRoughnessTexture);
		void SetMetallicRoughnessXOffset(Vector2 metallicRoughnessXOffset);
		void SetMetallicRoughnessXScale(Vector2 metallicRoughnessXScale);
	}

	/// <summary>Chooses the map (and so the shader) for one glTF material.</summary>
	public interface IMetalRoughUniformMapFactory
	{
		IMetalRoughUniformMap Create(GLTFMaterial material, int materialIndex, int maximumLOD);
	}

	/// <summary>
	/// Writes the values to the standard shader's property names. Texture offsets are given in glTF's
	/// top-left UV origin and stored for the flipped V the importer writes (offset.y becomes 1 - scale.y - offset.y).
	/// Additional UV sets, texture rotation and the shader LOD are not kept (the placeholder shader draws nothing).
	/// </summary>
	public abstract class BaseMap : IUniformMap
	{
		protected Material _material;
		protected AlphaMode _alphaMode = AlphaMode.OPAQUE;

		public Material Material => _material;

		protected BaseMap(string shaderName, int MaxLOD = 1000)
		{
			// This stub throws ArgumentException when Shader.Find finds nothing. UnityGLTF's base
			// map throws its own ShaderNotFoundException instead.
			_material = new Material(Shader.Find(shaderName) ?? throw new System.ArgumentException($"Shader {shaderName} not found"));
		}

		protected BaseMap(Material m, int MaxLOD = 1000)
		{
			_material = m;
		}

		public abstract IUniformMap Clone();

		protected virtual void Copy(IUniformMap o)
		{
			if (o is BaseMap map) map._alphaMode = _alphaMode;
		}

		protected void SetOffset(string texture, Vector2 offset)
		{
			var scale = _material.GetVector(texture + "_ST");
			_material.SetTextureOffset(texture, new Vector2(offset.x, 1f - (scale == Vector4.zero ? 1f : scale.y) - offset.y));
		}

		public virtual void SetAlphaMode(AlphaMode alphaMode)
		{
			_alphaMode = alphaMode;
			_material.DisableKeyword("_ALPHATEST_ON");
			_material.DisableKeyword("_ALPHABLEND_ON");
			switch (alphaMode)
			{
				case AlphaMode.MASK:
					_material.SetOverrideTag("RenderType", "TransparentCutout");
					_material.EnableKeyword("_ALPHATEST_ON");
					_material.renderQueue = 2450;
					break;
				case AlphaMode.BLEND:
					_material.SetOverrideTag("RenderType", "Transparent");
					_material.EnableKeyword("_ALPHABLEND_ON");
					_material.SetInt("_SrcBlend", 5); // SrcAlpha
					_material.SetInt("_DstBlend", 10); // OneMinusSrcAlpha
					_material.SetInt("_ZWrite", 0);
					_material.renderQueue = 3000;
					break;
				default:
					_material.SetOverrideTag("RenderType", "Opaque");
					_material.SetInt("_SrcBlend", 1);
					_material.SetInt("_DstBlend", 0);
					_material.SetInt("_ZWrite", 1);
					_material.renderQueue = 2000;
					break;
			}
		}

		public virtual void SetAlphaCutoff(double alphaCutoff) { if (_alphaMode == AlphaMode.MASK) _material.SetFloat("_Cutoff", (float)alphaCutoff); }
		public virtual void SetDoubleSided(bool doubleSided) => _material.SetInt("_Cull", doubleSided ? 0 : 2);
		public virtual void SetVertexColorsEnabled(bool vertexColorsEnabled)
		{
			if (vertexColorsEnabled) _material.EnableKeyword("VERTEX_COLOR_ON"); else _material.DisableKeyword("VERTEX_COLOR_ON");
		}

		public virtual void SetNormalTexture(Texture normalTexture) { _material.SetTexture("_BumpMap", normalTexture); _material.EnableKeyword("_NORMALMAP"); }
		public virtual void SetNormalTexScale(double normalTexScale) => _material.SetFloat("_BumpScale", (float)normalTexScale);
		public virtual void SetNormalTexCoord(int normalTexCoord) { }
		public virtual void SetNormalXOffset(Vector2 normalXOffset) => SetOffset("_BumpMap", normalXOffset);
		public virtual void SetNormalXRotation(double normalXRotation) { }
		public virtual void SetNormalXScale(Vector2 normalXScale) => _material.SetTextureScale("_BumpMap", normalXScale);
		public virtual void SetNormalXTexCoord(int normalXTexCoord) { }

		public virtual void SetOcclusionTexture(Texture occlusionTexture) => _material.SetTexture("_OcclusionMap", occlusionTexture);
		public virtual void SetOcclusionTexStrength(double occlusionTexStrength) => _material.SetFloat("_OcclusionStrength", (float)occlusionTexStrength);
		public virtual void SetOcclusionTexCoord(int occlusionTexCoord) { }
		public virtual void SetOcclusionXOffset(Vector2 occlusionXOffset) => SetOffset("_OcclusionMap", occlusionXOffset);
		public virtual void SetOcclusionXRotation(double occlusionXRotation) { }
		public virtual void SetOcclusionXScale(Vector2 occlusionXScale) => _material.SetTextureScale("_OcclusionMap", occlusionXScale);
		public virtual void SetOcclusionXTexCoord(int occlusionXTexCoord) { }

		public virtual void SetEmissiveTexture(Texture emissiveTexture) { _material.SetTexture("_EmissionMap", emissiveTexture); _material.EnableKeyword("_EMISSION"); }
		public virtual void SetEmissiveFactor(Color emissiveFactor)
		{
			_material.SetColor("_EmissionColor", emissiveFactor);
			if (emissiveFactor.r > 0 || emissiveFactor.g > 0 || emissiveFactor.b > 0) _material.EnableKeyword("_EMISSION");
		}
		public virtual void SetEmissiveTexCoord(int emissiveTexCoord) { }
		public virtual void SetEmissiveXOffset(Vector2 emissiveXOffset) => SetOffset("_EmissionMap", emissiveXOffset);
		public virtual void SetEmissiveXRotation(double emissiveXRotation) { }
		public virtual void SetEmissiveXScale(Vector2 emissiveXScale) => _material.SetTextureScale("_EmissionMap", emissiveXScale);
		public virtual void SetEmissiveXTexCoord(int emissiveXTexCoord) { }
	}

	/// <summary>Metallic-roughness values on the engine's standard (metallic/smoothness) shader.</summary>
	public class MetalRough2StandardMap : BaseMap, IMetalRoughUniformMap
	{
		public MetalRough2StandardMap(int MaxLOD = 1000) : base("Standard", MaxLOD) { }
		protected MetalRough2StandardMap(string shaderName, int MaxLOD = 1000) : base(shaderName, MaxLOD) { }
		protected MetalRough2StandardMap(Material m, int MaxLOD = 1000) : base(m, MaxLOD) { }

		public override IUniformMap Clone()
		{
			var clone = new MetalRough2StandardMap(new Material(_material));
			Copy(clone);
			return clone;
		}

		public virtual void SetBaseColorFactor(Color baseColorFactor) => _material.SetColor("_Color", baseColorFactor);
		public virtual void SetBaseColorTexture(Texture baseColorTexture) => _material.SetTexture("_MainTex", baseColorTexture);
		public virtual void SetBaseColorXOffset(Vector2 baseColorXOffset) => SetOffset("_MainTex", baseColorXOffset);
		public virtual void SetBaseColorXScale(Vector2 baseColorXScale) => _material.SetTextureScale("_MainTex", baseColorXScale);
		public virtual void SetMetallicFactor(double metallicFactor) => _material.SetFloat("_Metallic", (float)metallicFactor);
		// The standard shader takes smoothness, the opposite of roughness.
		public virtual void SetRoughnessFactor(double roughnessFactor) => _material.SetFloat("_Glossiness", 1f - (float)roughnessFactor);
		public virtual void SetMetallicRoughnessTexture(Texture metallicRoughnessTexture)
		{
			_material.SetTexture("_MetallicGlossMap", metallicRoughnessTexture);
			_material.EnableKeyword("_METALLICGLOSSMAP");
		}
		public virtual void SetMetallicRoughnessXOffset(Vector2 metallicRoughnessXOffset) => SetOffset("_MetallicGlossMap", metallicRoughnessXOffset);
		public virtual void SetMetallicRoughnessXScale(Vector2 metallicRoughnessXScale) => _material.SetTextureScale("_MetallicGlossMap", metallicRoughnessXScale);
	}
}
