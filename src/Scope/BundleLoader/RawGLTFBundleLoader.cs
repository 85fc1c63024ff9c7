/*
 * A glTF bundle loader that adds no scene load steps and no extra load steps of its own.
 * Activation only marks the importer's root scene active, then yields once.
 */
namespace Scope.BundleLoader
{
    using Newtonsoft.Json;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using UnityEngine;

    public class RawGLTFBundleLoader : BaseGLTFBundleLoader
    {
        private readonly IActiveGLTFSceneManager activeGLTFSceneManager;

        public RawGLTFBundleLoader(IGLTFSceneImporter gltfSceneImporter, IFileSystem fileSystem, IBundleUnarchiver bundleUnArchiver, IBundleDirectoryProvider bundleDirectoryProvider,  IDefaultTrackableBuilder defaultTrackableBuilder, IActiveGLTFSceneManager activeGLTFSceneManager, IBundleReader bundleReader) : base(gltfSceneImporter, fileSystem, bundleUnArchiver, bundleDirectoryProvider, defaultTrackableBuilder, bundleReader) 
        {
            this.activeGLTFSceneManager = activeGLTFSceneManager;
        }

        public override IEnumerable<IAwaitableLoadStep> GetGLTFSceneLoadSteps(GLTFSceneLoadContext sceneStepProviderConfiguration)
        {
            return Enumerable.Empty<IAwaitableLoadStep>();
        }

        protected override async Task ActivateGLTFScene(ILoadProgress loadProgress)
        {
            var mainSceneID = gltfSceneImporter.GetRoot().Scene.Id;

            // A FailedToSetGLTFSceneException is logged and swallowed so loading carries on; any
            // other exception still propagates.
            try
            {
                activeGLTFSceneManager.SetSceneActive(mainSceneID);
            }
            catch (FailedToSetGLTFSceneException ex)
            {
                Debug.LogException(ex);
            }

            // Makes the method yield at least once, even when activation finished synchronously.
            await Task.Yield();
        }

        protected override List<ILoadStep> GetAdditionalLoadSteps(float subStepStartProgress)
        {
            return new List<ILoadStep>();
        }
    }
}
