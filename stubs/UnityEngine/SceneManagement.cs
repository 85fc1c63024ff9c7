// Stand-in for the engine's scene management: one loaded scene plus the scene of objects kept across loads.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    public struct Scene
    {
        internal const int ActiveHandle = 1, DontDestroyOnLoadHandle = 2;
        readonly int sceneHandle;
        internal Scene(int handle) { sceneHandle = handle; }

        public int handle => sceneHandle;
        public bool IsValid() => sceneHandle != 0;
        public bool isLoaded => IsValid();
        public string name => sceneHandle == ActiveHandle ? "Main" : sceneHandle == DontDestroyOnLoadHandle ? "DontDestroyOnLoad" : null;
        public string path => sceneHandle == ActiveHandle ? "Assets/Main.unity" : "";
        public int buildIndex => sceneHandle == ActiveHandle ? 0 : -1;
        public int rootCount => IsValid() ? Roots().Count() : 0;

        IEnumerable<GameObject> Roots()
        {
            int h = sceneHandle;
            return Object.LoadedSnapshot().OfType<GameObject>()
                .Where(g => !g.destroyed && g.transform.parent == null && !g.IsAsset && g.sceneHandle == h);
        }

        public GameObject[] GetRootGameObjects() => IsValid() ? Roots().ToArray() : new GameObject[0];
        public void GetRootGameObjects(List<GameObject> rootGameObjects) { rootGameObjects.Clear(); rootGameObjects.AddRange(GetRootGameObjects()); }

        public static bool operator ==(Scene a, Scene b) => a.sceneHandle == b.sceneHandle;
        public static bool operator !=(Scene a, Scene b) => a.sceneHandle != b.sceneHandle;
        public override bool Equals(object other) => other is Scene s && s.sceneHandle == sceneHandle;
        public override int GetHashCode() => sceneHandle;
    }

    public static class SceneManager
    {
        public static int sceneCount => 1;
        public static int sceneCountInBuildSettings => 1;
        public static Scene GetActiveScene() => new Scene(Scene.ActiveHandle);
        public static Scene GetSceneAt(int index) => index == 0 ? GetActiveScene() : throw new System.ArgumentException("Invalid scene index");
        public static bool SetActiveScene(Scene scene) => scene.handle == Scene.ActiveHandle;
    }
}
