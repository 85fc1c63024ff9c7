using GLTF.Schema;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;
using UnityGLTF;

namespace Scope.BundleLoader
{
    /// <summary>
    /// GLTF Scene importer that creates a runtime instance of a basic
    /// metal roughness map to apply to loaded geometry instead of using
    /// the standard shader that comes with UnityGLTF. Used to fix a bug
    /// where in the Create 1 bundles, materials are serialized before
    /// textures are added to the scene, so need to look up textures
    /// at runtime instead of deserialization time using a custom material.
    /// </summary>
    public class Create1MetalRoughMapFactory : IMetalRoughUniformMapFactory
    {
        /// <summary>
        /// The same map type is returned for every material, ignoring its glTF properties. Texture
        /// lookup is then left to the material extension at runtime.
        /// </summary>
        public IMetalRoughUniformMap Create(GLTFMaterial material, int materialIndex, int maximumLOD)
        {
            return new ScopeBasicMaterialMap(maximumLOD);
        }
    }

    public class Create1GLTFSceneImporter : BaseGLTFSceneImporter
    {
        private readonly IScopeGLTFMaterialExtension materialExtension;
        private readonly Dictionary<int, Material> unityMaterialLookup = new Dictionary<int, Material>();

        public Create1GLTFSceneImporter(IFileSystem fileSystem,
            IScopeGLTFMaterialExtension materialExtension,
            IGLTFRootDeserializer rootDeserializer,
            ISceneRootObjectLookup sceneRootObjectLookup,
            IRendererSettingsApplicator rendererSettingsApplicator)
            : base(fileSystem, rootDeserializer, sceneRootObjectLookup, rendererSettingsApplicator)
        {
            this.materialExtension = materialExtension ?? throw new ArgumentNullException(nameof(materialExtension));
        }

        /// <summary>
        /// Main initialization function for Create1GLTFSceneImporter, based off of
        /// <SceneImporter.Initialize>
        /// Sets factories used for creating unity materials from gltf materials, custom UnityMaterial extension, and options factories.
        /// </summary>
        /// <param name="filePath"> Full file path to the GLTF Create1 Bundle to be loaded </param>
        /// <param name="options"> Options to determine material loaded for GLTF scene </param>
        public override void Initialize(string filePath, ImportOptions options)
        {
            options.MetalRoughMapFactory = new Create1MetalRoughMapFactory();
            // Records are kept so that materials and textures can still be fetched by index after
            // the initial import, which ApplyNodeData relies on.
            options.RecordStyle = ImportOptions.CacheRecordStyle.KEEP;
            base.Initialize(filePath, options);
        }

        /// <summary>
        /// Materials that carry the TELROLIN_unityMaterial extension are built once per index and
        /// cached. Every renderer using that index therefore shares one Material. Materials without
        /// the extension go to the base importer on every call and are not cached here.
        /// </summary>
        public override async Task<Material> GetMaterialForIndexAsync(int index)
        {
            IExtension scopeMaterialExtension = null;
            gltfRoot.Materials[index].Extensions?.TryGetValue("TELROLIN_unityMaterial", out scopeMaterialExtension);
            if (scopeMaterialExtension is DefaultExtension defaultScopeMaterialExtension)
            {
                if (unityMaterialLookup.TryGetValue(index, out Material cachedMaterial))
                {
                    return cachedMaterial;
                }

                // Textures are resolved through GetTextureForIndexAsync when the material is
                // built, not when it is deserialized.
                Material unityMaterial = await materialExtension.CreateMaterialFromExtensionBody(
                    defaultScopeMaterialExtension.ExtensionData,
                    GetTextureForIndexAsync);

                // Add throws if two overlapping calls for the same index both miss the cache
                // before either one stores its result.
                unityMaterialLookup.Add(index, unityMaterial);
                return unityMaterial;
            }
            else
            {
                return await base.GetMaterialForIndexAsync(index);
            }
        }

        public override void Dispose()
        {
            base.Dispose();
            // The cache is cleared after base disposal, so materials from one bundle are not
            // reused by the next.
            unityMaterialLookup.Clear();
        }
    }
}
