// Stand-in for the engine's scene management: one loaded scene plus the scene of objects kept across loads.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        internal const int ActiveHandle = 1, DontDestroyOnLoadHandle = 2;
        readonly int sceneHandle;
        internal Scene(int handle) { sceneHandle = handle; }

        public bool IsValid() => sceneHandle != 0;
        public bool isLoaded => IsValid();
        public int rootCount => IsValid() ? Roots().Count() : 0;

        IEnumerable<GameObject> Roots()
        {
            int h = sceneHandle;
            return Object.LoadedSnapshot().OfType<GameObject>()
                .Where(g => !g.destroyed && g.transform.parent == null && !g.IsAsset && g.sceneHandle == h);
        }

        public GameObject[] GetRootGameObjects() => IsValid() ? Roots().ToArray() : new GameObject[0];

        public override bool Equals(object other) => other is Scene s && s.sceneHandle == sceneHandle;
        public override int GetHashCode() => sceneHandle;
    }

    public static class SceneManager
    {
        /// <summary>
        /// Always one here, whereas Unity counts the scenes loaded at the time.
        /// </summary>
        public static int sceneCount => 1;
        public static Scene GetActiveScene() => new Scene(Scene.ActiveHandle);
        public static Scene GetSceneAt(int index) => index == 0 ? GetActiveScene() : throw new System.ArgumentException("Invalid scene index");
    }
}
