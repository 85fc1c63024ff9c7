/*
 * Sets glTF import options, then hands off to the base importer. Material maps come from a factory
 * fed by the material extras deserializer, CPU copies of meshes and textures are dropped, and
 * imported objects go on a named layer.
 */
using System;
using UnityEngine;
using UnityGLTF;

namespace Scope.BundleLoader
{
    public class Create2GLTFSceneImporter : BaseGLTFSceneImporter
    {
        private readonly IMaterialExtrasDeserializer materialExtrasDeserializer;
        public Create2GLTFSceneImporter(
            IFileSystem fileSystem,
            IGLTFRootDeserializer rootDeserializer,
            IMaterialExtrasDeserializer materialExtrasDeserializer,
            ISceneRootObjectLookup sceneRootObjectLookup,
            IRendererSettingsApplicator rendererSettingsApplicator) : base(fileSystem, rootDeserializer, sceneRootObjectLookup, rendererSettingsApplicator)
        {
            this.materialExtrasDeserializer = materialExtrasDeserializer ?? throw new ArgumentNullException(nameof(materialExtrasDeserializer));
        }

        public override void Initialize(string filePath, ImportOptions options)
        {
            options.MetalRoughMapFactory = new MetalRoughUniformMapFactory(materialExtrasDeserializer);
            options.KeepCPUCopyOfMesh = false;
            options.KeepCPUCopyOfTexture = false;
            options.RecordStyle = ImportOptions.CacheRecordStyle.IMPORT_AND_DISK;
            // NameToLayer returns -1 when no layer has that name.
            options.LayerOverride = LayerMask.NameToLayer("WorkLink Content");
            // Called last, so the base importer sees the options set above.
            base.Initialize(filePath, options);
        }
    }
}
