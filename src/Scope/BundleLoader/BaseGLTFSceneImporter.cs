/*
 * Wraps a UnityGLTF GLTFSceneImporter for one glTF file and serves its scenes, nodes, meshes,
 * materials, textures and animation clips by index. Initialize must come first: it deserializes
 * the glTF root, opens a read stream on the file and creates the underlying importer. The scene
 * load methods throw InvalidProgramException while the root is unset. Scene loads pass through a
 * single-slot semaphore, so only one scene load runs on the importer at a time. Each loaded scene
 * root is recorded in the scene root lookup, which animation clip lookup reads later.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using GLTF.Schema;
using UnityEngine;
using UnityGLTF;

namespace Scope.BundleLoader
{
    public class BaseGLTFSceneImporter : IGLTFSceneImporter
    {
        protected GLTFSceneImporter gltfSceneImporter;
        protected GLTFRoot gltfRoot;

        private readonly IFileSystem fileSystem;
        private readonly IGLTFRootDeserializer rootDeserializer;
        private readonly ISceneRootObjectLookup sceneRootObjectLookup;
        private readonly IRendererSettingsApplicator rendererSettingsApplicator;
        
        /// <summary>
        /// Stays open for the importer's lifetime and is closed on re-initialize and on Dispose.
        /// </summary>
        private FileStream gltfStream;
        
        /// <summary>
        /// Reads through the underlying importer, so it is only usable after Initialize.
        /// </summary>
        public ImportOptions Options => gltfSceneImporter.Options;

        /// <summary>
        /// Has one slot, so a second scene load waits until the first one releases it.
        /// </summary>
        private SemaphoreSlim loadingMutex = new SemaphoreSlim(1);

        public BaseGLTFSceneImporter(IFileSystem fileSystem, IGLTFRootDeserializer rootDeserializer,
            ISceneRootObjectLookup sceneRootObjectLookup, IRendererSettingsApplicator rendererSettingsApplicator)
        {
            this.fileSystem = fileSystem ?? throw new ArgumentNullException(nameof(fileSystem));
            this.rootDeserializer = rootDeserializer ?? throw new ArgumentNullException(nameof(rootDeserializer));
            this.sceneRootObjectLookup = sceneRootObjectLookup ?? throw new ArgumentNullException(nameof(sceneRootObjectLookup));
            this.rendererSettingsApplicator =
                rendererSettingsApplicator ?? throw new ArgumentNullException(nameof(rendererSettingsApplicator));
        }

        /// <summary>
        /// Loads scenes one after another in index order. For example, a root with three scenes
        /// creates a progress tracker for 3 and reports SceneComplete after each of indices 0, 1
        /// and 2.
        /// </summary>
        public async Task LoadAllScenesAsync(ILoadProgress progress)
        {
            if (gltfRoot == null)
            {
                throw new InvalidProgramException("Please call initialize before attempting to load.");
            }
            
            var totalScenesToLoad = gltfRoot.Scenes.Count;
            var importProgress = new GLTFSceneImporterProgress(progress, totalScenesToLoad);

            // Actually load the scene
            for (int sceneIndex = 0; sceneIndex < totalScenesToLoad; sceneIndex++)
            {
                await LoadSceneLocal(sceneIndex, importProgress);
                importProgress.SceneComplete();
            }
        }

        public async Task LoadSceneAsync(int sceneIndex, ILoadProgress progress)
        {
            // A null progress is passed through as null rather than wrapped.
            var importProgress = progress != null ? new GLTFSceneImporterProgress(progress, 1) : null;
            await LoadSceneLocal(sceneIndex, importProgress);
        }

        private async Task LoadSceneLocal(int sceneIndex, GLTFSceneImporterProgress progress)
        {
            if (gltfRoot == null)
            {
                throw new InvalidProgramException("Please call initialize before attempting to load.");
            }

            // Renames the scene in the deserialized root before loading, so scene 2 becomes
            // GLTFScene_2.
            gltfRoot.Scenes[sceneIndex].Name = $"GLTFScene_{sceneIndex}";
            
            await loadingMutex.WaitAsync();

            try
            {
                var sceneRootObject = await gltfSceneImporter.LoadSceneAsync(sceneIndex, progress: progress);
                sceneRootObjectLookup.Add(sceneIndex, sceneRootObject);
            }
            finally
            {
                // Released in finally, so a failed load does not leave later loads waiting
                // forever.
                loadingMutex.Release();
            }
        }

        /// <summary>
        /// Writes the renderer post-processing callbacks into the caller's options object. Root
        /// deserialization runs outside the try, so its exceptions reach the caller unwrapped.
        /// Failures opening the stream or creating the importer are wrapped in
        /// FailedToInitializeGLTFSceneImporterException, which keeps the original as its inner
        /// exception.
        /// </summary>
        public virtual void Initialize(string filePath, ImportOptions options)
        {
            options.PostProcessRenderer = rendererSettingsApplicator.ApplyHighPerformanceSettings;
            options.PostProcessSkinnedMeshRenderer = rendererSettingsApplicator.ApplySkinnedMeshSettings;

            gltfRoot = rootDeserializer.Deserialize(filePath);
           
            try
            {
                // Closes any stream left from an earlier Initialize before opening the new one.
                gltfStream?.Dispose();
                gltfStream = fileSystem.OpenReadFile(filePath);
                gltfSceneImporter = new GLTFSceneImporter(gltfRoot, gltfStream, options);
            }
            catch (Exception e)
            {
                // If any of the above fails, we get a failed to initialize scene importer exception
                throw new FailedToInitializeGLTFSceneImporterException(e.Message, e);
            }
        }

        public virtual async Task<Material> GetMaterialForIndexAsync(int index)
        {
            return await gltfSceneImporter.LoadMaterialAsync(index);
        }

        /// <summary>
        /// Returns the cached texture if there is one; otherwise it loads the root's texture entry
        /// at the same index and reads the cache again.
        /// </summary>
        public async Task<Texture> GetTextureForIndexAsync(int index)
        {
            var loadedTexture = gltfSceneImporter.GetTexture(index);
            if (loadedTexture == null)
            {
                await gltfSceneImporter.LoadTextureAsync(gltfRoot.Textures[index], index);
                loadedTexture = gltfSceneImporter.GetTexture(index);
            }

            return loadedTexture;
        }

        /// <summary>
        /// Only reads the node cache. An index of -1 logs an error and returns null, and an
        /// uncached node logs a warning and returns null instead of throwing.
        /// </summary>
        public Transform GetTransformForIndex(int index)
        {
            if (index == -1)
            {
                Debug.LogError($"Cannot get node for invalid index {index}");
                return null;
            }

            try
            {
                var node = gltfSceneImporter.GetNodeFromCache(index);
                return node != null ? node.transform : null;
            }
            catch (FailedToGetCachedNodeException e)
            {
                Debug.LogWarning($"Node {index} is not cached. -- failed with exception {e}");
                return null;
            }
        }

        /// <summary>
        /// Falls back to loading the node when the cache has none. The importer's CreatedObject is
        /// read afterwards, and if it is null an error is logged and null returned.
        /// </summary>
        public async Task<Transform> LoadTransformForIndexAsync(int index)
        {
            var node = GetTransformForIndex(index);
            if (node == null)
            {
                await gltfSceneImporter.LoadNodeAsync(index);
                var createObject = gltfSceneImporter.CreatedObject;
                if (createObject == null)
                {
                    Debug.LogError($"Failed to load node for index {index}");
                }
                else
                {
                    node = createObject.transform;
                }
            }

            return node;
        }
        
        public GLTFRoot GetRoot()
        {
            return gltfRoot;
        }

        /// <summary>
        /// Both fields may still be null before Initialize, hence the null-conditional calls.
        /// </summary>
        public virtual void Dispose()
        {
            gltfSceneImporter?.Dispose();
            gltfStream?.Dispose();
        }

        public async Task<Mesh> GetMeshForIndex(int index)
        {
            return await gltfSceneImporter.LoadMeshAsync(index);
        }

        /// <summary>
        /// Searches animations in index order for ones named assetClipName. An animation is used
        /// when one of its channels targets a cached node that is the given node or lies below it,
        /// since Transform.IsChildOf also counts the transform itself. The first non-null clip,
        /// built against the recorded root of sceneId, is returned. Channels without a target node
        /// or with an uncached node are skipped, and no match throws
        /// FailedToGetAnimationClipException.
        /// </summary>
        public async Task<AnimationClip> GetAnimationClipForClipNameAsync(string assetClipName, int nodeIndex, int sceneId)
        {
            var node = GetTransformForIndex(nodeIndex);
            if (node == null)
            {
                throw new FailedToGetAnimationClipException($"Failed to get transform for node {nodeIndex}");
            }

            if (!sceneRootObjectLookup.TryGetSceneRootObject(sceneId, out var sceneRoot))
            {
                throw new FailedToGetAnimationClipException($"Failed to get scene root for scene {sceneId}");
            }
            
            int index = 0;
            while (index < gltfRoot.Animations.Count)
            {
                var glTFAnim = gltfRoot.Animations[index];
                if (glTFAnim.Name == assetClipName)
                {
                    foreach (var channel in glTFAnim.Channels)
                    {
                        if (channel.Target.Node == null)
                        {
                            continue;
                        }
                        
                        var channelNode = GetTransformForIndex(channel.Target.Node.Id);
                        if (channelNode == null)
                        {
                            continue;
                        }

                        if (channelNode.IsChildOf(node))
                        {
                            var clip = await gltfSceneImporter.GetAnimationClip(sceneRoot, index);
                            if (clip != null)
                            {
                                return clip;
                            }
                        }
                    }
                }

                index++;
            }

            throw new FailedToGetAnimationClipException($"Could not find clip named {assetClipName} for node {nodeIndex}");
        }

        public GLTFScene GetSceneForIndex(int index)
        {
            return GetRoot().Scenes[index];
        }
    }
}
