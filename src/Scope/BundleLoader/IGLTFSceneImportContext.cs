/*
 * Access to an imported glTF's parsed root and the Unity objects built for its indices:
 * transforms, materials, textures, scenes and animation clips, mostly through asynchronous
 * lookups.
 */
using System.Threading.Tasks;
using GLTF.Schema;
using UnityEngine;

namespace Scope.BundleLoader
{
    public interface IGLTFSceneImportContext
    {
        GLTFRoot GetRoot();
        /// <summary>
        /// Async counterpart of GetTransformForIndex, which returns the transform synchronously.
        /// </summary>
        Task<Transform> LoadTransformForIndexAsync(int index);
        Transform GetTransformForIndex(int index);
        Task<Material> GetMaterialForIndexAsync(int index);
        Task<Texture> GetTextureForIndexAsync(int index);
        GLTFScene GetSceneForIndex(int index);
        Task<AnimationClip> GetAnimationClipForClipNameAsync(string assetClipName, int nodeIndex, int sceneId);
    }
}
