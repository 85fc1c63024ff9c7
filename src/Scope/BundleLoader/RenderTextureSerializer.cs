using GLTF;
using Newtonsoft.Json.Linq;
using System;
using System.Threading.Tasks;
using UnityEngine;

namespace Scope.BundleLoader
{
    /// <summary>
    /// Rebuilds a RenderTexture from JSON. The size, depth buffer bits and format go through the
    /// constructor, and the other settings are assigned afterwards.
    /// </summary>
    internal class RenderTextureSerializer : ICustomTypeSerializer
    {
        public Type SerializeType => typeof(RenderTexture);

        public Task<object> DeserializeAsync(JToken serialized, IGLTFSceneImportContext importer, IWorkLinkDeserializer deserializer)
        {
            // Enum fields are stored as integers and cast without checking. A depth of 0 gives no
            // depth buffer, while values such as 16 or 24 request that many bits.
            RenderTexture renderTexture = new RenderTexture(
                width: serialized["width"].Value<int>(),
                height: serialized["height"].Value<int>(),
                depth: serialized["depth"].Value<int>(),
                format: (RenderTextureFormat)serialized["format"].Value<int>());
            // All of these are set before the texture is first used. Unity creates the GPU
            // resource lazily and rejects changes to settings such as dimension, antiAliasing or
            // volumeDepth once it exists.
            renderTexture.anisoLevel = serialized["anisoLevel"].Value<int>();
            renderTexture.antiAliasing = serialized["antiAliasing"].Value<int>();
            renderTexture.autoGenerateMips = serialized["autoGenerateMips"].Value<bool>();
            renderTexture.dimension = (UnityEngine.Rendering.TextureDimension)serialized["dimension"].Value<int>();
            renderTexture.enableRandomWrite = serialized["enableRandomWrite"].Value<bool>();
            renderTexture.filterMode = (FilterMode)serialized["filterMode"].Value<int>();
            renderTexture.isPowerOfTwo = serialized["isPowerOfTwo"].Value<bool>();
            renderTexture.mipMapBias = serialized["mipMapBias"].Value<float>();
            renderTexture.useMipMap = serialized["useMipMap"].Value<bool>();
            renderTexture.volumeDepth = serialized["volumeDepth"].Value<int>();

            return Task.FromResult<object>(renderTexture);
        }
    }
}
