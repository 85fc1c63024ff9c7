/*
 * Turns an archived glTF bundle into loaded Unity scene content as an ordered list of weighted
 * load steps. The steps clear and refill a temporary bundle directory, pick the glTF or glb file
 * to read, and hand it with import options to the scene importer. They then deserialize every
 * scene, run subclass steps, make sure a trackable exists and finally activate the scene. All
 * steps share the injected importer and bundle directory, so they must run in the listed order:
 * deserializing needs the importer that the unarchive step initialized. Dispose releases the
 * importer and removes the bundle directory.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using UnityEngine;
using UnityGLTF;

namespace Scope.BundleLoader
{
    /// <summary>
    /// Subclasses supply their extra steps and the final activation, while the base class fixes the
    /// rest of the sequence around them.
    /// </summary>
    public abstract class BaseGLTFBundleLoader : IBundleLoader
    {
        protected readonly IGLTFSceneImporter gltfSceneImporter;
        protected readonly IFileSystem fileSystem;
        protected readonly IBundleUnarchiver bundleUnarchiver;
        protected readonly IBundleDirectoryProvider bundleDirectoryProvider;
        protected readonly IDefaultTrackableBuilder defaultTrackableBuilder;
        protected readonly IBundleReader bundleReader;
        
        public const string WorkLinkContentLayerName = "WorkLink Content";
        public const string SCENARIO_GLB_FILENAME = "scenario.glb";
        public const string SCENARIO_GLTF_FILENAME = "scenario.gltf";
        /// <summary>
        /// Passed as ImportOptions.MaximumLod when the importer is initialized.
        /// </summary>
        private const int LOAD_MAX_LOD = 300;
        
        /// <summary>
        /// Becomes ImportOptions.IsMultiThreaded, so a subclass overrides this to turn on
        /// multi-threaded import.
        /// </summary>
        protected virtual bool LoadMultiThreaded => false;

        public BaseGLTFBundleLoader(IGLTFSceneImporter gltfSceneImporter, IFileSystem fileSystem,
            IBundleUnarchiver bundleUnarchiver, IBundleDirectoryProvider bundleDirectoryProvider, IDefaultTrackableBuilder defaultTrackableBuilder,
            IBundleReader bundleReader)
        {
            this.gltfSceneImporter = gltfSceneImporter ?? throw new ArgumentNullException(nameof(gltfSceneImporter));
            this.fileSystem = fileSystem ?? throw new ArgumentNullException(nameof(fileSystem));
            this.bundleUnarchiver = bundleUnarchiver ?? throw new ArgumentNullException(nameof(bundleUnarchiver));
            this.bundleDirectoryProvider = bundleDirectoryProvider ?? throw new ArgumentNullException(nameof(bundleDirectoryProvider));
            this.defaultTrackableBuilder = defaultTrackableBuilder ?? throw new ArgumentNullException(nameof(defaultTrackableBuilder));
            this.bundleReader = bundleReader ?? throw new ArgumentNullException(nameof(bundleReader));
        }

        /// <summary>
        /// Builds a fresh step list on every call; each weight sets that step's share of overall
        /// progress.
        /// </summary>
        public IEnumerable<ILoadStep> GetLoadingSteps()
        {
            var steps = new List<ILoadStep>();

            // Load glTF (zip or single recognized type) file
            steps.Add(new LoadStep("Unarchive glTF Bundle", 0.1f, _ => LoadBundleAtPath()));

            // Unload unused assets
            steps.Add(new LoadStep("Unload unused assets", 0.1f,
                progress => UnloadUnusedAssets())
            );

            // Load deserializing step
            steps.Add(new LoadStep("Deserializing geometry from glTF", 0.6f,
                progress => DeserializeGeometryFromGLTF(progress))
            );

            // The weights added so far, 0.1, 0.1 and 0.6, are combined by LoadStep.SumStepWeights
            // and handed to the subclass as the progress point where its own steps begin.
            var additionalStepsSumWeights = LoadStep.SumStepWeights(steps);
            steps.AddRange(GetAdditionalLoadSteps(additionalStepsSumWeights));

            // Runs after the subclass steps, so any trackables those steps create are found before
            // a default is added.
            steps.Add(new LoadStep("Build Default Scope Trackable", 0.01f, 
                _ => BuildDefaultScopeTrackable())
            );
            
            // Activation comes last and is awaited as a task instead of run as a coroutine.
            steps.Add(new AwaitableLoadStep("Activating glTF Scene", 0.1f, ActivateGLTFScene));

            return steps;
        }

        protected abstract List<ILoadStep> GetAdditionalLoadSteps(float startProgressForSubSteps);

        private IEnumerator UnloadUnusedAssets()
        {
            // Yielding the AsyncOperation keeps this step running until Unity has finished
            // unloading.
            yield return Resources.UnloadUnusedAssets();
        }
        
        /// <summary>
        /// Clears a directory as far as it can without throwing. It first tries a recursive delete,
        /// and if the directory still exists afterwards it deletes the files directly inside it one
        /// at a time, logging each failure and moving on. Subdirectories are not visited by this
        /// fallback.
        /// </summary>
        private void DeleteExistingFiles(string directory)
        {
            if (!fileSystem.DirectoryExists(directory)) 
            {
                return;
            }
            
            try
            {
                fileSystem.DeleteDirectory(directory, true);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            
            if (!fileSystem.DirectoryExists(directory)) 
            {
                return;
            }
            
            var textureFiles = new string[0];
            try
            {
                textureFiles = fileSystem.GetFiles(directory);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }

            foreach (var file in textureFiles)
            {
                try
                {
                    fileSystem.DeleteFile(file);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }

        /// <summary>
        /// Extracts the bundle into targetDirectory and picks the glTF file to load. A single .gltf
        /// or .glb file is returned as found. With several, the first whose path ends in
        /// scenario.glb or scenario.gltf is used; .gltf files are listed before .glb, so when both
        /// scenario.gltf and scenario.glb are present the .gltf wins. Zero files, or several with
        /// no scenario match, throw InvalidDataException.
        /// </summary>
        private async Task<string> LoadArchiveAndGetPathToValidGLTFFile(string targetDirectory)
        {
            var gltfFiles = new string[] { };
            try
            {
                fileSystem.CreateDirectory(targetDirectory);
                await bundleUnarchiver.UnarchiveToDirectory(bundleReader, targetDirectory);

                gltfFiles = fileSystem.GetFiles(targetDirectory, "*.gltf");
                gltfFiles = gltfFiles.Concat(fileSystem.GetFiles(targetDirectory, "*.glb")).ToArray();
            }
            catch (Exception e)
            {
                Debug.LogException(e);

                // The list is non-empty here only if the .gltf listing succeeded before a later
                // call failed; those files are removed first, then the directory is cleared and
                // the exception rethrown.
                if (gltfFiles?.Length > 0)
                {
                    try
                    {
                        foreach (var t in gltfFiles)
                        {
                            fileSystem.DeleteFile(t);
                        }
                    }
                    catch (Exception exception)
                    {
                        Debug.LogException(exception);
                    }
                }

                DeleteExistingFiles(targetDirectory);
                
                // This needs to get propogated to the loader, in order to track upload failures properly, etc
                // This won't ever get to a user. 
                throw e;
            }

            if (gltfFiles.Length == 1)
            {
                return gltfFiles[0];
            }

            if (gltfFiles.Length > 1)
            {
                // EndsWith matches on the end of the path only, so a name such as myscenario.glb
                // also counts.
                var targetGLTFPath =
                    gltfFiles.FirstOrDefault(x =>
                        x.EndsWith(SCENARIO_GLB_FILENAME) || x.EndsWith(SCENARIO_GLTF_FILENAME));

                if (targetGLTFPath == null)
                {
                    throw new InvalidDataException("We could not find a .glTF file in the specified bundle!");
                }

                return targetGLTFPath;
            }
            
            // If we didn't find a file somehow, we should throw an error. 
            throw new InvalidDataException("We could not find a .glTF file in the specified bundle!");
        }

        /// <summary>
        /// Coroutine form of the unarchive step: it clears leftovers from an earlier load, runs the
        /// async extraction, then initializes the importer with the chosen file.
        /// </summary>
        private IEnumerator LoadBundleAtPath()
        {
            var targetDirectory = bundleDirectoryProvider.BundleDirectory;

            DeleteExistingFiles(targetDirectory);

            var gltfLoadTask = LoadArchiveAndGetPathToValidGLTFFile(targetDirectory);

            // Polls the task once per frame, so the coroutine yields instead of blocking the main
            // thread while extraction runs.
            while (!gltfLoadTask.IsCompleted)
            {
                yield return null;
            }
            
            if (gltfLoadTask.IsFaulted)
            {
                // The directory is cleared again on any failure, including when no usable glTF
                // file was found, and the task's AggregateException is rethrown so the step fails.
                DeleteExistingFiles(targetDirectory);
                throw gltfLoadTask.Exception;
            }

            var targetGltfFilePath = gltfLoadTask.Result;
            
            // Nested coroutine, so the step resumes only once the importer has been initialized.
            yield return InitializeSceneLoaderWithPath(targetGltfFilePath);
        }

        protected delegate void DefaultExtensionProvider(GLTF.Schema.DefaultExtension defaultExtension);
        protected delegate void GLTFSceneImporterProvider(GLTFSceneImporter sceneImporter);
        protected delegate void ScopeFlowProvider(ScopeFlow scopeFlow);
                
        /// <summary>
        /// Path.Combine returns gltfFileName unchanged when it is already rooted, so a full path
        /// from the file listing is used as is, while a bare name is resolved against the bundle
        /// directory.
        /// </summary>
        protected IEnumerator InitializeSceneLoaderWithPath(string gltfFileName)
        {
            var path = Path.Combine(bundleDirectoryProvider.BundleDirectory, gltfFileName);

            var unityGLTFOptions = new ImportOptions
            {
                MaximumLod = LOAD_MAX_LOD,
                IsMultiThreaded = LoadMultiThreaded,
                DataLoader = new ScopeFileLoader(bundleDirectoryProvider.BundleDirectory)
            };
            
            gltfSceneImporter.Initialize(path, unityGLTFOptions);

            yield return null;
        }

        /// <summary>
        /// LoadAllGLTFScenes does not let failures escape its task; it hands them to the lambda,
        /// which stores them in the local. After waiting, the coroutine checks that local, logs a
        /// ScopeBundleErrorMessage and throws BundleLoadException.
        /// </summary>
        protected virtual IEnumerator DeserializeGeometryFromGLTF(ILoadProgress progress)
        {
            Exception exception = null;

            yield return LoadAllGLTFScenes(progress, e => exception = e)
                .AsCoroutine();

            if (exception != null)
            {
                var errorMessage = new ScopeBundleErrorMessage("Failed to deserialize geometry from glTF", exception);
                errorMessage.Log();
                throw new BundleLoadException(errorMessage);
            }
        }

        /// <summary>
        /// Any exception from loading is caught here and passed to onLoadFailure, so the returned
        /// task itself completes normally.
        /// </summary>
        private async Task LoadAllGLTFScenes(ILoadProgress progress, Action<Exception> onLoadFailure)
        {
            try
            {
                await gltfSceneImporter.LoadAllScenesAsync(progress);
            }
            catch (Exception exception)
            {
                onLoadFailure(exception);
            }
        }
        
        public abstract IEnumerable<IAwaitableLoadStep> GetGLTFSceneLoadSteps(GLTFSceneLoadContext sceneStepProviderConfiguration);
        protected abstract Task ActivateGLTFScene(ILoadProgress loadProgress);

        /// <summary>
        /// The trackable list is taken once, before anything is built, so both checks see the same
        /// snapshot. Example: with no trackables at all, a default trackable is built. The empty
        /// list also holds no IScopeSLAMTrackable, so a default surface trackable is built too,
        /// receiving null because FirstOrDefault on an empty list returns null.
        /// </summary>
        protected virtual IEnumerator BuildDefaultScopeTrackable()
        {
            var trackables = FindObjectsOfTypeAll<AbstractScopeTrackable>();

            if (!trackables.Any())
            {
                // We should never end up here - just adding a failsafe to make sure a trackable is placed in the world. 
                defaultTrackableBuilder.BuildDefaultTrackable();
            }

            if (!trackables.Any(x => x is IScopeSLAMTrackable))
            {
                // Prefers a trackable flagged as primary alignment target, otherwise the first one
                // found.
                var trackableToUseForAlignment =
                    trackables.FirstOrDefault(x => x.PrimaryAlignmentTarget)
                    ?? trackables.FirstOrDefault();
                
                defaultTrackableBuilder.BuildDefaultSurfaceTrackable(
                    trackableToUseForAlignment);
            }
            
            yield return null;
        }

        /// <summary>
        /// Walks the root objects of every loaded scene and passes true to GetComponentsInChildren,
        /// so components on inactive objects are included; scenes that are not loaded are skipped.
        /// </summary>
        public static List<T> FindObjectsOfTypeAll<T>() where T : Component
        {
            List<T> results = new List<T>();
            for (int i = 0; i < UnityEngine.SceneManagement.SceneManager.sceneCount; i++)
            {
                var s = UnityEngine.SceneManagement.SceneManager.GetSceneAt(i);
                if (s.isLoaded)
                {
                    var allGameObjects = s.GetRootGameObjects();
                    foreach (var g in allGameObjects)
                    {
                        results.AddRange(g.GetComponentsInChildren<T>(true));
                    }
                }
            }
            return results;
        }

        /// <summary>
        /// Disposes the importer before deleting the bundle directory; only IOException from the
        /// deletion is caught and logged, and other exceptions propagate.
        /// </summary>
        public void Dispose()
        {
            gltfSceneImporter.Dispose();
            
            // Remove temporary bundle directory
            try
            {
                if (fileSystem.DirectoryExists(bundleDirectoryProvider.BundleDirectory))
                {
                    fileSystem.DeleteDirectory(bundleDirectoryProvider.BundleDirectory, true);
                }
            }
            catch (IOException e)
            {
                Debug.LogException(e);
            }
        }
    }
}
