/*
 * Combines per-scene import progress into one overall value, with each scene worth an equal share
 * of 1/sceneCount. Report sets the fraction for the current scene. SceneComplete fixes that scene
 * at 1 and moves to the next index. Scenes must therefore be reported strictly in order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityGLTF;

namespace Scope.BundleLoader
{
    public class GLTFSceneImporterProgress : IProgress<ImportProgress>
    {
        private readonly ILoadProgress overallProgress;
        private readonly Dictionary<int, float> sceneProgress = new Dictionary<int, float>();
        
        private readonly float sceneWeight;
        private int currentScene;

        public GLTFSceneImporterProgress(ILoadProgress progress, int sceneCount)
        {
            overallProgress = progress ?? throw new ArgumentNullException(nameof(progress));
            // Example: with 4 scenes the weight is 0.25. With sceneCount 0 the float division
            // gives infinity.
            sceneWeight = 1f/sceneCount; // weight per scene to add to overallProgress
        }

        public void SceneComplete()
        {
            sceneProgress[currentScene] = 1f;
            currentScene++;
            UpdateProgress();
        }
        
        public void Report(ImportProgress value)
        {
            sceneProgress[currentScene] = value.Progress;
            UpdateProgress();
        }
        
        private void UpdateProgress()
        {
            // The total is recomputed from every stored scene on each update. Example: two
            // complete scenes plus 0.5 on the third gives 0.25 + 0.25 + 0.125 = 0.625.
            overallProgress.Progress = sceneProgress
                .Values
                .Sum(x => x * sceneWeight);
        }
    }
}
