using GLTF.Schema;
using Newtonsoft.Json.Linq;
using Scope.Core;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using UnityEngine;

namespace Scope.BundleLoader
{
    // We implement our own extension, because otherwise render queue and GPU instancing
    // would always show as unchanged in Editor, causing unsaved changed warnings when
    // scenario authors change other values.
    //
    // Additionally, we use our own serialization for material properties, because Unity
    // Editor sometimes forgets to rebuild asset bundles, when Material.SetTexture(...) is
    // called. Bundles need to be rebuilt, so editors can work with a particular scenario
    // for a longer time without changing the content.
    public class GLTFMaterialImportExtension : IScopeGLTFMaterialExtension
    {
        public const string EXTENSION_NAME = "TELROLIN_unityMaterial";
        
        private readonly ITargetTextureApplier targetTextureApplier;
        
        /// <summary>
        /// Returns the name unchanged when no legacy mapping applies, so the second Shader.Find
        /// simply repeats the first lookup.
        /// </summary>
        private string CheckForLegacyShaders(string name)
        {
            if (CheckForLegacyParticleShader(name, out string updated))
            {
                return updated;
            }
            return name;
        }
        
        /// <summary>
        /// Only the listed built-in particle shader names get the "Legacy Shaders/" prefix; any
        /// other name comes back as is with false.
        /// </summary>
        private bool CheckForLegacyParticleShader(string name, out string updatedName)
        {
            switch (name)
            {
                case "Particles/VertexLit Blended":
                case "Particles/~Additive-Multiply":
                case "Particles/Additive":
                case "Particles/Additive (Soft)":
                case "Particles/Multiply":
                case "Particles/Multiply (Double)":
                case "Particles/Alpha Blended":
                case "Particles/Alpha Blended Premultiply":
                    {
                        updatedName = "Legacy Shaders/" + name;
                        return true;
                    }
            }
            updatedName = name;
            return false;
        }
        private readonly GuidSerializer guidSerializer = new GuidSerializer();
        private readonly Vector4Serializer vector4Serializer = new Vector4Serializer();
        GetTextureForIndex getTexture;

        public GLTFMaterialImportExtension(ITargetTextureApplier targetTextureApplier)
        {
            this.targetTextureApplier = targetTextureApplier ?? throw new ArgumentNullException(nameof(targetTextureApplier));
        }

        /// <summary>
        /// Stores getTexture on the instance because texture and cubemap deserialization reuse it,
        /// so overlapping calls on one instance would share the last delegate.
        /// </summary>
        public async Task<Material> CreateMaterialFromExtensionBody(JProperty extensionRoot, GetTextureForIndex getTexture)
        {
            if (getTexture == null)
            {
                throw new ArgumentNullException(nameof(getTexture));
            }
            
            this.getTexture = getTexture;
            JToken props = extensionRoot.Value;
            var shaderName = props.Value<string>("shader");
            // Lookup order is the stored name, then its legacy-prefixed form, then "Scope/Basic",
            // so a missing shader is logged but still yields a material.
            var shader = Shader.Find(shaderName);
            if (shader == null)
            {
                // Parse and convert previously known shader names
                shader = Shader.Find(CheckForLegacyShaders(shaderName));
            }
            if (shader == null)
            {
                // If legacy conversion did not work either.
                Debug.LogException(new Exception("Could not find shader \"" + shaderName + "\" required to deserialize material."));
                shader = Shader.Find("Scope/Basic");
            }

            Material material = new Material(shader);
            // Value<T> returns default for absent keys here, so missing flags read as false and
            // zero, including render queue 0.
            material.enableInstancing = props.Value<bool>("enableInstancing");
            material.globalIlluminationFlags = (MaterialGlobalIlluminationFlags)props.Value<int>("globalIlluminationFlags");
            material.renderQueue = props.Value<int>("renderQueue");

            // Keywords are only enabled, never disabled, so the material keeps any keywords the
            // shader enables by default.
            var shaderKeywords = ReadJArray<string>(props["shaderKeywords"].Value<JArray>());
            foreach (string keyword in shaderKeywords)
            {
                material.EnableKeyword(keyword);
            }

            JObject shaderProps = props.Value<JObject>("shaderProps");
            // Properties are applied one after another, each awaiting its texture lookup before
            // the next starts.
            foreach (var keyValue in shaderProps) {
                await DeserializeShaderProp(material, keyValue.Key, keyValue.Value);
            }

            return material;
        }
        
        private T[] ReadJArray<T>(JArray jarray) {
            T[] arr = new T[jarray.Count];
            for (int i = 0; i < jarray.Count; i++) {
                arr[i] = jarray[i].Value<T>();
            }
            return arr;
        }

        private async Task DeserializeShaderProp(Material material, string name, JToken value)
        {
            // Only JSON floats map to SetFloat; an integer token falls through to the object
            // checks below.
            if (value.Type == JTokenType.Float)
            {
                material.SetFloat(name, value.Value<float>());
            }
            else if (value["Color"] != null)
            {
                // Exactly four components are read, as RGBA; a shorter array throws.
                JArray cArr = value["Color"].Value<JArray>();
                Color color = new Color(
                    cArr[0].Value<float>(),
                    cArr[1].Value<float>(),
                    cArr[2].Value<float>(),
                    cArr[3].Value<float>()
                    );
                material.SetColor(name, color);
            }
            else if (value["Vector"] != null)
            {
                JArray vArr = value["Vector"].Value<JArray>();
                Vector4 vector = new Vector4(
                    vArr[0].Value<float>(),
                    vArr[1].Value<float>(),
                    vArr[2].Value<float>(),
                    vArr[3].Value<float>()
                    );
                material.SetVector(name, vector);
            }
            else if (value["Texture2D"] != null)
            {
                int gltfTextureIndex = value["Texture2D"].Value<int>();
                Texture texture = await getTexture(gltfTextureIndex);
                material.SetTexture(name, texture);

                // The scale and offset are written to the companion name + "_ST" property, e.g.
                // "_MainTex" gets "_MainTex_ST".
                if (value["Texture2D_ST"] != null)
                {
                    // The "Texture2D_ST" property allows scaling and moving a texture on its surface.
                    // This is very rarely used for most built-in Unity materials. We still need to deal
                    // with this property to avoid missing the corresponding property for Multi-Texture
                    // shaders like the Terrain Shader or the Graph Maker's Trajectory Shader, which uses
                    // custom shader properties for each texture it might contain.

                    var scaleOffset = (Vector4)await vector4Serializer.DeserializeAsync(value["Texture2D_ST"], null, null);
                    material.SetVector(name + "_ST", scaleOffset);
                }
            }
            else if(value["NullTexture"] != null && name == "_BumpMap")
            {
                material.SetTexture(name, BuildDefaultNormalMap());
            }
            else if (value["RenderTexture"] != null)
            {
                // ignore Render Textures in animations; these will be resolved at runtime
                JToken serializedGuid = value["RenderTexture"];
                Guid renderTextureGuid = (Guid) await guidSerializer.DeserializeAsync(serializedGuid, null, null);

                // set up connection from material to render texture
                MaterialTargetTexture materialWrapper = new MaterialTargetTexture(material, name, renderTextureGuid);
                // The texture itself is not set here; the applier receives the material, property
                // name and GUID to bind later.
                targetTextureApplier.AddMaterial(materialWrapper);
            }
            else if (value["Cubemap"] != null)
            {
                JArray faces = value["Cubemap"].Value<JArray>();
                int[] faceIndices = new int[faces.Count];

                int i = 0;
                // Face indices keep their serialized order, which must match
                // CUBEMAP_FACE_SERIALIZE_ORDER.
                foreach (JToken o in faces) faceIndices[i++] = o.Value<int>();
                material.SetTexture(name, await BuildCubemapFromFaceIndices(faceIndices));
            }
        }
        
        /// <summary>
        /// Order in which the six faces are stored; index i of the face list fills the i-th face
        /// listed here.
        /// </summary>
        private static readonly IEnumerable<CubemapFace> CUBEMAP_FACE_SERIALIZE_ORDER = new[] {
            CubemapFace.NegativeX,
            CubemapFace.NegativeY,
            CubemapFace.NegativeZ,
            CubemapFace.PositiveX,
            CubemapFace.PositiveY,
            CubemapFace.PositiveZ,
        }; // https://docs.unity3d.com/2017.4/Documentation/ScriptReference/Cubemap.GetPixels.html
        /// <summary>
        /// Expects at least six square faces of equal size; the first face sets the cubemap size,
        /// and a shorter list throws.
        /// </summary>
        private async Task<Cubemap> BuildCubemapFromFaceIndices(int[] faceIndices) {
            var faceTexs = new List<Texture2D>();

            foreach (int faceIndex in faceIndices) {
                var faceTex = (Texture2D)await getTexture(faceIndex);
                faceTexs.Add(faceTex);
            }

            var cubemap = new Cubemap(faceTexs[0].width, TextureFormat.RGBA32, false);
            CubemapFace[] cubemapFaces = CUBEMAP_FACE_SERIALIZE_ORDER.ToArray();
            for (var i = 0; i < cubemapFaces.Length; ++i) {
                cubemap.SetPixels(faceTexs[i].GetPixels(), cubemapFaces[i]);
                cubemap.Apply();
            }

            // Name is the first face's name up to its last underscore, e.g. "Sky_NegX" becomes
            // "Sky"; a name without an underscore throws.
            cubemap.name = faceTexs[0].name.Substring(0, faceTexs[0].name.LastIndexOf('_'));
            return cubemap;
        }

        private Texture2D BuildDefaultNormalMap()
        {
            // default normal map in unity is a gray texture with a flag specifying the texture is
            // a normal map. in this scenario, we don't have the flag, and just manually add
            // as a normal texture
            Texture2D defaultNormal = new Texture2D(width: 1,
                                                    height: 1,
                                                    textureFormat: TextureFormat.ARGB32,
                                                    mipChain: false,
                                                    linear: true);
            // Mid gray in linear space encodes a flat normal, so surfaces render as if no bump map
            // were set.
            defaultNormal.SetPixel(0, 0, new Color(0.5f, 0.5f, 0.5f, 0.5f));
            defaultNormal.Apply();

            return defaultNormal;
        }
    }
}
