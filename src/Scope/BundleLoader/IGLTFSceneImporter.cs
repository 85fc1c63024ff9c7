using System;
using UnityEngine;
using System.Threading.Tasks;
using GLTF.Schema;
using UnityGLTF;

namespace Scope.BundleLoader
{
    /// <summary>
    /// Initialize must be called before any load call. Dispose frees the imported resources.
    /// </summary>
    public interface IGLTFSceneImporter : IGLTFSceneImportContext, IDisposable
    {
        ImportOptions Options { get; }

        void Initialize(string path, ImportOptions options);

        /// <summary>
        /// Load all scenes: creates GameObject and sets it active
        /// </summary>
        /// <param name="progress">Progress</param>
        Task LoadAllScenesAsync(ILoadProgress progress);

        /// <summary>
        /// Creates root object for a single scene
        /// </summary>
        /// <param name="sceneId">ID of the scene to load</param>
        /// <param name="progress">Progress</param>
        Task LoadSceneAsync(int sceneId, ILoadProgress progress);
    }
}
