using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Scope.Extensions
{

    public static class SceneExtensions
    {
        /// <summary>
        /// Cached after the first lookup and re-created only when the stored scene is no longer
        /// valid.
        /// </summary>
        static Scene _dontDestroyOnLoadScene;
        static Scene DontDestroyOnLoadScene
        {
            get
            {
                if (!_dontDestroyOnLoadScene.IsValid())
                {
                    // This object is never destroyed, so it stays in that scene and appears in
                    // GetAllDontDestroyOnLoadObjects results.
                    var lamb = new GameObject("Sacrificial Lamb");
                    Object.DontDestroyOnLoad(lamb);
                    _dontDestroyOnLoadScene = lamb.scene;
                }

                return _dontDestroyOnLoadScene;
            }
        }


        /// <summary>
        /// Helper for gathering all objects flagged with DontDestroyOnLoad
        /// Normally any function to do this is internal and can't be accessed, but this subverts that
        /// To ensure forward-compatibility, this function creates a sacrificial GameObject that persists between scene loads just to get to the scene it creates (DontDestroyOnLoad)
        /// which contains all objects that should be saved between scene loads
        /// </summary>
        /// <returns>An array of Game Objects with DontDestroyOnLoad flags</returns>
        public static GameObject[] GetAllDontDestroyOnLoadObjects()
        {
            return DontDestroyOnLoadScene.GetRootGameObjects();
        }

        /// <summary>
        /// Searches every root, including inactive children. An unloaded scene yields an empty list
        /// plus a warning. T may be an interface.
        /// </summary>
        public static List<T> FindObjectsOfType<T>(this Scene scene)
        {
            var rootObjects = new List<GameObject>();
            var found = new List<T>();
            if (scene.isLoaded)
            {
                rootObjects.AddRange(scene.GetRootGameObjects());
                foreach (var root in rootObjects)
                {
                    found.AddRange(root.GetComponentsInChildren<T>(true));
                }
            }
            else
            {
                Debug.LogWarning("The scene is not loaded, so we couldn't find any objects in the scene.");
            }
            return found;
        }
    }
}
