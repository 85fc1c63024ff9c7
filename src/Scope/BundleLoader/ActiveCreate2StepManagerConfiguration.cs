/*
 * Gathers ten services into one object that is built once and then only read. The constructor
 * requires every argument and throws ArgumentNullException for any null, so code holding this
 * object can use its properties without null checks. Disposing it releases only the shared bundle
 * loader handle. The other nine services are left for their owners to release.
 */
using System;
using Scope.Core;

namespace Scope.BundleLoader
{
    public class ActiveCreate2StepManagerConfiguration : IDisposable
    {
        public IActiveGLTFSceneManager ActiveGLTFSceneManager { get; }
        public IStepLookup StepLookup { get; }
        public IGLTFSceneImporter GltfSceneImporter { get; }
        /// <summary>
        /// This is the only property that Dispose touches. It is held through a SharedDisposable
        /// wrapper rather than as the bare loader.
        /// </summary>
        public SharedDisposable<IBundleLoader> SceneLoadStepProvider { get; }
        public ISceneRootObjectLookup SceneRootObjectLookup { get; }
        public IAudioSourceLookup AudioSourceLookup { get; }
        public IVideoPlaybackLookup VideoPlaybackLookup { get; }
        public ICameraLookup CameraLookup { get; }
        public ICalloutLookup CalloutLookup { get; }
        public IQuizMeshRegistry QuizMeshRegistry { get; }

        public ActiveCreate2StepManagerConfiguration(IActiveGLTFSceneManager activeGLTFSceneManager, 
                                                    IStepLookup stepLookup, 
                                                    IGLTFSceneImporter gltfSceneImporter, 
                                                    SharedDisposable<IBundleLoader> sceneLoadStepProvider,
                                                    ISceneRootObjectLookup sceneRootObjectLookup,
                                                    IAudioSourceLookup audioSourceLookup,
                                                    IVideoPlaybackLookup videoPlaybackLookup,
                                                    ICameraLookup cameraLookup,
                                                    ICalloutLookup calloutLookup,
                                                    IQuizMeshRegistry quizMeshRegistry)
        {
            // Checks run in parameter order, so if several arguments are null, the exception names
            // the first one.
            ActiveGLTFSceneManager = activeGLTFSceneManager ?? throw new ArgumentNullException(nameof(activeGLTFSceneManager));
            StepLookup = stepLookup ?? throw new ArgumentNullException(nameof(stepLookup));
            GltfSceneImporter = gltfSceneImporter ?? throw new ArgumentNullException(nameof(gltfSceneImporter));
            SceneLoadStepProvider = sceneLoadStepProvider ?? throw new ArgumentNullException(nameof(sceneLoadStepProvider));
            SceneRootObjectLookup = sceneRootObjectLookup ?? throw new ArgumentNullException(nameof(sceneRootObjectLookup));
            AudioSourceLookup = audioSourceLookup ?? throw new ArgumentNullException(nameof(audioSourceLookup));
            VideoPlaybackLookup = videoPlaybackLookup ?? throw new ArgumentNullException(nameof(videoPlaybackLookup));
            CameraLookup = cameraLookup ?? throw new ArgumentNullException(nameof(cameraLookup));
            CalloutLookup = calloutLookup ?? throw new ArgumentNullException(nameof(calloutLookup));
            QuizMeshRegistry = quizMeshRegistry ?? throw new ArgumentNullException(nameof(quizMeshRegistry));
        }

        /// <summary>
        /// Each call forwards to SceneLoadStepProvider.Dispose. What a second call does is decided
        /// by SharedDisposable.
        /// </summary>
        public void Dispose()
        {
            SceneLoadStepProvider.Dispose();
        }
    }
}
