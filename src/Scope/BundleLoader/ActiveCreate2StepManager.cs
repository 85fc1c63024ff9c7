/*
 * Turns a runtime step id into a shown glTF scene. The configuration supplies every lookup, the
 * importer and the step provider. Configure must come before LoadStep. The scene is imported only
 * when no root object is registered for it. The build steps run once per step id, not once per
 * scene, so two steps sharing a scene each run them. Unload, or a new Configure, disposes the
 * configuration and forgets which steps were built.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using UnityEngine;

namespace Scope.BundleLoader
{
    /// <summary>
    /// A step's glTF scene is imported and built (cameras, UI, node extras, animations, triggers,
    /// conditions) the first time the step loads; every load makes that scene the active one.
    /// </summary>
    public class ActiveCreate2StepManager : IActiveCreate2StepManager
    {
        public event EventHandler<GameObject> StepLoaded;
        public event EventHandler<GameObject> ActiveSceneChanged;

        private ActiveCreate2StepManagerConfiguration configuration;
        private readonly HashSet<int> loadedSteps = new HashSet<int>();

        public void Configure(ActiveCreate2StepManagerConfiguration configuration)
        {
            // The old configuration is disposed before the argument is checked, so Configure(null)
            // still unloads and then throws.
            Unload();
            this.configuration = configuration ?? throw new ArgumentNullException(nameof(configuration));
        }

        public async Task LoadStep(int stepId, ILoadProgress loadProgress)
        {
            var c = configuration ?? throw new InvalidOperationException($"{nameof(Configure)} must be called before {nameof(LoadStep)}");
            if (!c.StepLookup.TryGetSceneIdForStep(stepId, out var sceneId))
                throw new StepReferenceException($"No glTF scene found for step {stepId}");

            if (!c.SceneRootObjectLookup.TryGetSceneRootObject(sceneId, out var sceneRoot))
            {
                await c.GltfSceneImporter.LoadSceneAsync(sceneId, loadProgress);
                // The return value is ignored: if the import registers no root, sceneRoot stays
                // null and both events pass null.
                c.SceneRootObjectLookup.TryGetSceneRootObject(sceneId, out sceneRoot);
            }

            // HashSet.Add returns false for an id already present, which is why a repeat load
            // skips straight to activation.
            if (loadedSteps.Add(stepId))
            {
                // serializedStepId keeps its default value when the lookup finds no serialized id.
                c.StepLookup.TryGetSerailizedStepIdForRuntimeStepId(stepId, out var serializedStepId);
                // SceneNodes flattens the hierarchy under each of the scene's top-level nodes into
                // one list.
                var context = new GLTFSceneLoadContext
                {
                    SceneNodes = c.GltfSceneImporter.GetSceneForIndex(sceneId).Nodes.SelectMany(node => node.GetAllNodesInNodeHierarchy()).ToList(),
                    SerializedStepId = serializedStepId,
                    RuntimeStepId = stepId,
                    SceneId = sceneId
                };
                // Steps run one at a time in the provider's order. The first faulted step throws,
                // so no later step runs, StepLoaded is not raised and the scene is not activated.
                foreach (var step in c.SceneLoadStepProvider.Value.GetGLTFSceneLoadSteps(context))
                {
                    await step.ExecuteAsync();
                    if (step.IsFaulted)
                        throw new BundleLoadException(new ScopeBundleErrorMessage($"{step.Message} failed for step {stepId}", step.Exception));
                }
                StepLoaded?.Invoke(this, sceneRoot);
            }

            // This runs on every load, including repeats, so returning to an already built step
            // still switches the active scene.
            c.ActiveGLTFSceneManager.SetSceneActive(sceneId);
            ActiveSceneChanged?.Invoke(this, sceneRoot);
        }

        public void Unload()
        {
            configuration?.Dispose();
            configuration = null;
            loadedSteps.Clear();
        }
    }
}
