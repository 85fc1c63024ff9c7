using System;
using System.Collections.Generic;

namespace Scope.BundleLoader
{
    /// <summary>
    /// Disposable because loaded scenes and assets belong to the loader.
    /// </summary>
    public interface IBundleLoader : IDisposable
    {
        /// <summary>
        /// Gets an async LoadStep suitable for use with IProgressProvider
        /// </summary>
        IEnumerable<IAwaitableLoadStep> GetGLTFSceneLoadSteps(GLTFSceneLoadContext sceneStepProviderConfiguration);

        /// <summary>
        /// These are coroutine-style steps, while GetGLTFSceneLoadSteps gives the awaitable form.
        /// </summary>
        IEnumerable<ILoadStep> GetLoadingSteps();
    }
}
