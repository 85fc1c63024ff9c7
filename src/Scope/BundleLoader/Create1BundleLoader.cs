/*
 * Finishes loading a Create1 bundle by adding a fixed sequence of steps after the base class has
 * imported the GLTF scene. The first step reads the bundle's own JSON from the GLTF root's
 * extensions. It hands that JSON back through a callback into a local that the sprite, flow, scene
 * component and callout steps read later, so the steps must run in the listed order. Other steps
 * move media files into the import temporary directory, copy tracker files to a loadable location,
 * and patch each imported node's name, layer, tag, active state, materials, bind poses and UVs.
 * Scene component deserialization runs as a coroutine that reports progress, and the first error
 * disposes the loader.
 */
using GLTF.Schema;
using Newtonsoft.Json.Linq;
using Scope.BundleLoader.Components;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using UnityEngine;

namespace Scope.BundleLoader
{
    public class Create1BundleLoader : RawGLTFBundleLoader
    {
        /// <summary>
        /// Key under which the imported GLTF root's extensions hold the bundle's own JSON. Whether
        /// it is present decides if rect transforms are read and if that JSON is handed on to the
        /// later steps.
        /// </summary>
        public const string ROOT_EXTENSION_NAME = "TELROLIN_worklink";

        private readonly IUnitySceneSerializer unitySceneSerializer;
        private readonly IRectTransformSerializer rectTransformSerializer;
        private readonly IWorkLinkDeserializer workLinkDeserializer;
        private readonly IFontLoader fontLoader;

        public Create1BundleLoader(
            IUnitySceneSerializer unitySceneSerializer,
            IRectTransformSerializer rectTransformSerializer,
            IWorkLinkDeserializer workLinkDeserializer,
            IGLTFSceneImporter gltfSceneImporter,
            IFileSystem fileSystem,
            IBundleUnarchiver unArchiver,
            IBundleDirectoryProvider bundleDirectoryProvider,
            IDefaultTrackableBuilder defaultTrackableBuilder,
            IActiveGLTFSceneManager activeGLTFSceneManager,
            IFontLoader fontLoader,
            IBundleReader bundleReader) :
            base(gltfSceneImporter,
                fileSystem,
                unArchiver,
                bundleDirectoryProvider,
                defaultTrackableBuilder,
                activeGLTFSceneManager,
                bundleReader
                )
        {
            // Each added dependency is checked here, so a missing one fails at construction rather
            // than partway through a load; the remaining services go to the base class.
            this.unitySceneSerializer = unitySceneSerializer ?? throw new ArgumentNullException(nameof(unitySceneSerializer));
            this.rectTransformSerializer = rectTransformSerializer ?? throw new ArgumentNullException(nameof(rectTransformSerializer));
            this.workLinkDeserializer = workLinkDeserializer ?? throw new ArgumentNullException(nameof(workLinkDeserializer));
            this.fontLoader = fontLoader ?? throw new ArgumentNullException(nameof(fontLoader));
        }

        /// <summary>
        /// Builds the extra steps in run order. scopeJson is one local captured by every closure
        /// below. It stays null until the first step's callback assigns it, and the later steps
        /// read it when they run, not when they are created, so the first step has to stay first.
        /// </summary>
        protected override List<ILoadStep> GetAdditionalLoadSteps(float startProgressForSubSteps)
        {
            List<ILoadStep> loadSteps = new List<ILoadStep>();
            DefaultExtension scopeJson = null;

            loadSteps.Add(new AwaitableLoadStep(
                       "Deserializing Rect Transforms",
                       0.2f,
                       progress => DeserializeRectTransforms(defaultExtension => { scopeJson = defaultExtension; })));

            loadSteps.Add(new AwaitableLoadStep(
                        "Moving media files to expected directories",
                        0.1f,
                        progress => MoveMediaFilesToExpectedDirectoriesAsync()));

            loadSteps.Add(new AwaitableLoadStep(
                            "Copying trackable data files",
                            0.2f,
                            progress => CopyTrackableDataLoadStep()));

            loadSteps.Add(new AwaitableLoadStep(
                        "Deserializing sprite scene cache",
                        0.1f,
                        progress => DeseializeSpriteSceneCache(scopeJson)));

            loadSteps.Add(new AwaitableLoadStep(
                            "Applying deserialized node data",
                            0.1f,
                            progress => ApplyNodeData()));

            loadSteps.Add(new AwaitableLoadStep(
                "Deserializing project data model",
                0.4f,
                progress => DeserializeScopeFlow(scopeJson)));

            // This is the only coroutine step, and the only one that uses its progress object, so
            // it can report a fraction as each scene component finishes.
            loadSteps.Add(new LoadStep(
                "Deserializing project scene components",
                1,
                progress => DeserializeSceneComponents(progress, scopeJson)));

            loadSteps.Add(new AwaitableLoadStep(
                "Deserializing project callouts",
                0.4f,
                progress => DeserializeCallouts(scopeJson)));

            return loadSteps;
        }

        /// <summary>
        /// Wraps the synchronous move so any exception is logged and not rethrown. The returned
        /// task always completes successfully, and loading goes on with whatever files were moved
        /// before the failure.
        /// </summary>
        private Task MoveMediaFilesToExpectedDirectoriesAsync()
        {
            try
            {
                MoveMediaFilesToExpectedDirectories();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }

            return Task.CompletedTask;
        }
        private void MoveMediaFilesToExpectedDirectories()
        {
            string mediaDirectory = Path.Combine(bundleDirectoryProvider.BundleDirectory, "media");
            // A bundle without a media folder is accepted, and the step then does nothing.
            if (!fileSystem.DirectoryExists(mediaDirectory))
            {
                return;
            }

            foreach (string filePath in fileSystem.GetFiles(mediaDirectory))
            {
                // Each file keeps its own name but lands in the import temporary directory. If a
                // file of that name is already there, this one is skipped and stays under media,
                // so an earlier file is never overwritten.
                string temporaryFilePath = ImportTemporaryDirectoryManager.GetTemporaryFilePath(Path.GetFileName(filePath));
                if (fileSystem.FileExists(temporaryFilePath))
                {
                    continue;
                }

                fileSystem.MoveFile(filePath, temporaryFilePath);
            }
        }

        private void CopyAssetToLoadablePath(string sourceFilePath)
        {
            // True only inside the editor outside play mode. The destination is then
            // persistentDataPath/StreamingAssets, and otherwise persistentDataPath plus
            // ARManager.TempDir. Only the source's file name is kept, so two sources with the same
            // name end up at the same destination.
            bool isPlayModePreview = Application.isEditor && !Application.isPlaying;

            string copyDestinationFilePath;
            if (isPlayModePreview)
            {
                copyDestinationFilePath = PathExtensions.Combine(
                    Application.persistentDataPath,
                    "StreamingAssets",
                    Path.GetFileName(sourceFilePath));
            }
            else
            {
                copyDestinationFilePath = PathExtensions.Combine(
                    Application.persistentDataPath,
                    ARManager.TempDir,
                    Path.GetFileName(sourceFilePath));
            }

            fileSystem.CreateDirectory(Path.Combine(copyDestinationFilePath, Path.GetDirectoryName(copyDestinationFilePath)));
            // The last argument allows overwriting, so a later load replaces an existing copy.
            fileSystem.CopyFile(sourceFilePath, copyDestinationFilePath, true);
        }

        private Task CopyTrackableDataLoadStep()
        {
            // Runs synchronously, so an exception from the copy escapes this step, unlike the
            // media move.
            CopyTrackableDataFiles(bundleDirectoryProvider.BundleDirectory);
            return Task.CompletedTask;
        }

        /// <summary>
        /// Deserializes the extension's rectTransforms array when present, then passes the
        /// extension to the callback. When the root lacks the extension, the callback never runs
        /// and the captured local stays null.
        /// </summary>
        private async Task DeserializeRectTransforms(DefaultExtensionProvider defaultExtensionProvider)
        {
            if (gltfSceneImporter.GetRoot().Extensions.TryGetValue(ROOT_EXTENSION_NAME, out IExtension jsonExtension))
            {
                var scopeJSON = jsonExtension as DefaultExtension;
                JToken rectTransforms = scopeJSON.ExtensionData.Value["rectTransforms"];
                if (rectTransforms != null)
                {
                    // A rectTransforms value that exists but is not an array is ignored, and the
                    // extension is still handed on below.
                    if (rectTransforms is JArray rectTransformJArray)
                    {
                        await rectTransformSerializer.DeserializeAllAsync(rectTransformJArray);
                    }
                }

                defaultExtensionProvider(scopeJSON);
            }

            // Yields once before completing, also when the extension is absent.
            await Task.Yield();
        }

        /// <summary>
        /// spriteSceneCache is a JSON object whose property names become cache keys. For example, a
        /// property named logo is deserialized and stored under "logo". Sprites are awaited one at
        /// a time, in property order.
        /// </summary>
        private async Task DeseializeSpriteSceneCache(DefaultExtension scopeJSON)
        {
            JToken sprites = scopeJSON.ExtensionData.Value["spriteSceneCache"];
            if (sprites != null)
            {
                SpriteSerializer spriteSerializer = new SpriteSerializer(gltfSceneImporter, workLinkDeserializer);
                foreach (JProperty spriteJson in sprites.Children<JProperty>())
                {
                    SpriteSceneCache.Instance.AddSprite(
                        await spriteSerializer.DeserializeSprite(sprites[spriteJson.Name]),
                        spriteJson.Name);
                }
            }
        }

        /// <summary>
        /// Turns the scopeFlow token into a ScopeFlow, and the callback places it on a fresh
        /// instance of the ScopeSDK prefab loaded from Resources.
        /// </summary>
        private async Task DeserializeScopeFlow(DefaultExtension scopeJSON)
        {
            await workLinkDeserializer.DeserializeJTokenToObject<ScopeFlow>(
                  scopeJSON.ExtensionData.Value["scopeFlow"],
                  (scopeFlow) =>
                  {
                      ScopeSDK scopeSDK = UnityEngine.Object.Instantiate(UnityEngine.Resources.Load<ScopeSDK>("ScopeSDK"));
                      // Instantiate gives the copy a "(Clone)" suffix, and this line restores the
                      // plain name.
                      scopeSDK.name = "ScopeSDK";
                      scopeSDK.scopeFlow = scopeFlow;
                  });
        }

        private IEnumerator DeserializeSceneComponents(ILoadProgress stepProgress, DefaultExtension scopeJSON)
        {
            // Waits one frame before any work starts.
            yield return null;

            JObject sceneComponentsJson = scopeJSON.ExtensionData.Value["sceneComponents"].Value<JObject>();

            // The serializer reports through a lazy sequence, so components are deserialized only
            // as this loop pulls items, one item per frame.
            IEnumerable<DeserializationProgress> progressEnumerable = unitySceneSerializer.DeserializeAll(sceneComponentsJson);
            foreach (DeserializationProgress progress in progressEnumerable)
            {
                // The first error is logged, the loader is disposed, and the load is aborted with
                // a BundleLoadException carrying that error; no later items are pulled.
                if (progress.Error != null)
                {
                    progress.Error.Log();
                    Dispose();
                    throw new BundleLoadException(progress.Error);
                }

                // float.MaxValue marks an item without a progress value, so the last reported
                // fraction is kept.
                if (progress.Progress != float.MaxValue)
                {
                    stepProgress.Progress = progress.Progress;
                }

                yield return null;
            }

            // Runs only after the whole sequence has finished without error.
            AssignSelectableIds();

            yield return null;
        }

        /// <summary>
        /// Derives each Selectable's ID from its position, so the same bundle yields the same IDs
        /// on every load as long as node order and component order stay the same.
        /// </summary>
        private void AssignSelectableIds()
        {
            GLTFRoot gltfRoot = gltfSceneImporter.GetRoot();
            for (int i = 0; i < gltfRoot.Nodes.Count; i++)
            {
                Transform nodeTransform = gltfSceneImporter.GetTransformForIndex(i);
                int componentIndex = 0;
                foreach (Selectable selectable in nodeTransform.GetComponents<Selectable>())
                {
                    // The node index fills the first 32 bits and the component's position on that
                    // node fills the next 16, with everything else zero. For example, the second
                    // Selectable on node 3 gets 00000003-0001-0000-0000-000000000000.
                    selectable.SelectableID = new Guid(i, (short)componentIndex, (short)0, (byte)0, (byte)0, (byte)0, (byte)0, (byte)0, (byte)0, (byte)0, (byte)0);
                    componentIndex += 1;
                }
            }
        }

        /// <summary>
        /// Applies the additional functionality from the ID's we serialized in LoadGLTFSceneStep into the scenegraph
        /// so rendering states are correctly set
        /// </summary>
        private async Task ApplyNodeData()
        {
            // Several nodes can share one mesh. These lists make sure each mesh is changed only
            // once, because a second UV flip or bind pose transpose would undo the first.
            List<Mesh> meshesWithCorrectedUVs = new List<Mesh>();
            List<Mesh> meshesWithCorrectedBindPoses = new List<Mesh>();
            GLTFRoot gltfRoot = gltfSceneImporter.GetRoot();
            for (int nodeIndex = 0; nodeIndex < gltfRoot.Nodes.Count; nodeIndex++)
            {
                Node nodeData = gltfRoot.Nodes[nodeIndex];
                Transform nodeTransform = gltfSceneImporter.GetTransformForIndex(nodeIndex);
                GameObject node = nodeTransform.gameObject;
                // Name, layer, tag and active state come from the node data. The tag is set only
                // when given, so a node without one keeps its existing tag.
                node.name = nodeData.Name;
                SetLayer(node, nodeData.Layer);
                if (nodeData.Tag != null)
                {
                    node.tag = nodeData.Tag;
                }
                node.SetActive(nodeData.Active);

                Renderer renderer = nodeTransform.GetComponent<Renderer>();
                if (renderer != null && nodeData.Mesh != null)
                {
                    // Replaces the renderer's per-primitive materials with the importer's
                    // materials, awaiting each one.
                    await AdjustMaterials(renderer, nodeData.Mesh.Value);
                }

                SkinnedMeshRenderer skinnedMeshRenderer = nodeTransform.GetComponent<SkinnedMeshRenderer>();
                if (skinnedMeshRenderer != null && !meshesWithCorrectedBindPoses.Contains(skinnedMeshRenderer.sharedMesh))
                {
                    TransposeBindPoseMatricesSerializedInRowMajorOrder(skinnedMeshRenderer.sharedMesh);
                    meshesWithCorrectedBindPoses.Add(skinnedMeshRenderer.sharedMesh);
                }

                var meshFilter = nodeTransform.GetComponent<MeshFilter>();
                if (meshFilter != null)
                {
                    Mesh mesh = meshFilter.sharedMesh;
                    if (!meshesWithCorrectedUVs.Contains(mesh))
                    {
                        Mesh updatedMesh = CorrectUVsForCreate1Output(mesh);
                        meshFilter.sharedMesh = updatedMesh;
                        meshesWithCorrectedUVs.Add(updatedMesh);
                    }
                }
            }
        }

        /// <summary>
        /// Slot i of the renderer's material array is matched to primitive i of the mesh.
        /// </summary>
        private async Task AdjustMaterials(Renderer renderer, GLTFMesh gltfMesh)
        {
            for (int primitiveIndex = 0; primitiveIndex < gltfMesh.Primitives.Count; ++primitiveIndex)
            {
                // A primitive without a material keeps the importer's default material.
                if (gltfMesh.Primitives[primitiveIndex].Material == null)
                {
                    continue;
                }
                int materialIdForPrimitive = gltfMesh.Primitives[primitiveIndex].Material.Id;
                Material material = await gltfSceneImporter.GetMaterialForIndexAsync(materialIdForPrimitive);

                // renderer.materials returns a copy, so the array is edited and then assigned back
                // for the change to take effect.
                Material[] materialsArray = renderer.materials;
                materialsArray[primitiveIndex] = material;
                renderer.materials = materialsArray;
            }
        }

        /// <summary>
        /// Corrects the texture coordinates of the given mesh to the expected values baked into Create1's output .glb format.
        /// Usually, there is a vertical flip that needs to happen on most output to accurately render textured meshes.
        /// </summary>
        /// <param name="mesh">The mesh to update</param>
        /// <returns>The mesh originally passed into the function</returns>
        private Mesh CorrectUVsForCreate1Output(Mesh mesh)
        {
            // mesh.uv returns a copy, so the flipped array takes effect only when it is assigned
            // back below. The mesh is changed in place and returned, so every filter sharing it
            // sees the flip.
            Vector2[] uvArray = mesh.uv;
            for (int vertexIndex = 0; vertexIndex < uvArray.Length; ++vertexIndex)
            {
                // This flips V by computing 1 - v. For example, v = 0.25 becomes 0.75.
                uvArray[vertexIndex].y = 1.0f - uvArray[vertexIndex].y;
            }
            mesh.uv = uvArray;
            return mesh;
        }

        private void SetLayer(GameObject node, int layerInputFromData)
        {
            // A node goes on the UI layer only when its stored layer number equals this project's
            // UI layer index. Every other number maps to the layer named by
            // WorkLinkContentLayerName.
            string layerName = WorkLinkContentLayerName;
            int uiLayerMask = LayerMask.NameToLayer("UI");
            if (layerInputFromData == uiLayerMask)
            {
                layerName = "UI";
            }

            int layer = LayerMask.NameToLayer(layerName);
            // NameToLayer returns -1 for an unknown name, in which case the node keeps its current
            // layer.
            if (layer == -1)
            {
                Debug.LogError("Cannot find worklink content layer!");
                return;
            }

            node.layer = layer;
        }

        /// <summary>
        /// Transposes every bind pose in place, turning matrices stored row by row into the column
        /// layout Unity expects; the mesh.bindposes copy is assigned back below.
        /// </summary>
        private void TransposeBindPoseMatricesSerializedInRowMajorOrder(Mesh mesh)
        {
            Matrix4x4[] bindPoseArray = mesh.bindposes;
            for (int bindPoseIndex = 0; bindPoseIndex < bindPoseArray.Length; ++bindPoseIndex)
            {
                bindPoseArray[bindPoseIndex] = bindPoseArray[bindPoseIndex].transpose;
            }
            mesh.bindposes = bindPoseArray;
        }

        private void CopyTrackableDataFiles(string bundlePath)
        {
            // Copies only files directly in the bundle folder whose names end in .wtc, .wto or
            // .obj. The match is case-sensitive, so a name ending in .OBJ is left out.
            IEnumerable<string> trackableDataFiles = fileSystem
                .GetFiles(bundlePath, "*.*", SearchOption.TopDirectoryOnly)
                .Where(s => s.EndsWith(".wtc") || s.EndsWith(".wto") || s.EndsWith(".obj"));

            foreach (string trackableData in trackableDataFiles)
            {
                CopyAssetToLoadablePath(trackableData);
            }
        }

        private async Task DeserializeCallouts(DefaultExtension scopeJson)
        {
            // Passes the callouts token unchanged to the callout serializer, together with the
            // font loader.
            JToken calloutSerialized = scopeJson.ExtensionData.Value["callouts"];
            await CalloutSerializer.DeserializeAllAsync(workLinkDeserializer, calloutSerialized, fontLoader);
            await Task.Yield();
        }
    }
}
