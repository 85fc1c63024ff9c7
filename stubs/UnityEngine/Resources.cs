// Stand-in for the engine's Resources (assets the host registers by path), ScriptableObject and PlayerPrefs (kept in a file).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

        /// <summary>
        /// Registers an asset under a Resources path. A GameObject becomes a prefab: it leaves the scene and its
        /// components get no messages (register it before adding components so that none gets Awake); clones do.
        /// </summary>
        public static void Register(string path, Object asset)
        {
            var go = asset as GameObject ?? (asset as Component)?.gameObject;
            if (go != null) go.transform.root.gameObject.isAsset = true;
            else asset.isAsset = true;
            lock (assets) assets[path] = asset;
        }

        internal static void Clear() { lock (assets) assets.Clear(); }

        static Object Lookup(string path)
        {
            lock (assets) return assets.TryGetValue(path, out var a) && a != null ? a : null;
        }

        static Object As(Object asset, Type type)
        {
            if (asset == null || type.IsInstanceOfType(asset)) return asset;
            if (asset is GameObject go && typeof(Component).IsAssignableFrom(type)) return go.GetComponent(type);
            if (asset is Component c && type == typeof(GameObject)) return c.gameObject;
            return null;
        }

        public static Object Load(string path) => Lookup(path);
        public static T Load<T>(string path) where T : Object => (T)As(Lookup(path), typeof(T));

        /// <summary>The engine's built-in assets; of these only a font is made, with a text material.</summary>
        public static T GetBuiltinResource<T>(string path) where T : Object =>
            typeof(T) == typeof(Font) ? (T)(Object)new Font(path) { material = new Material(Shader.Find("GUI/Text Shader")) } : null;

        public static T[] FindObjectsOfTypeAll<T>() where T : Object =>
            Object.LoadedSnapshot().OfType<T>().Where(o => !o.destroyed).ToArray();

        /// <summary>
        /// Returns an operation that is already complete and unloads nothing, whereas Unity's call
        /// unloads unreferenced assets in the background and finishes later.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets()
        {
            var op = new AsyncOperation();
            op.Complete();
            return op;
        }
    }

    public partial class ScriptableObject : Object
    {
        protected ScriptableObject() { }

        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));

        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            so.name = "";
            Component.CallLogged(so, Component.FindMethod(type, "Awake"));
            Component.CallLogged(so, Component.FindMethod(type, "OnEnable"));
            return so;
        }

        internal override void DestroyNow()
        {
            if (destroyed) return;
            Component.CallLogged(this, Component.FindMethod(GetType(), "OnDisable"));
            Component.CallLogged(this, Component.FindMethod(GetType(), "OnDestroy"));
            Unregister();
        }
    }

    /// <summary>Preferences stored as JSON in a file under Application.BaseFolder; read on first use, written on every change and on Save.</summary>
    public static class PlayerPrefs
    {
        class Store
        {
            public Dictionary<string, int> Ints = new Dictionary<string, int>();
            public Dictionary<string, float> Floats = new Dictionary<string, float>();
            public Dictionary<string, string> Strings = new Dictionary<string, string>();
        }

        static Store store;
        static string storePath;
        static readonly object gate = new object();

        static string FilePath => Path.Combine(Application.BaseFolder, "PlayerPrefs.json");

        static Store Data
        {
            get
            {
                var path = FilePath;
                if (store == null || path != storePath)
                {
                    storePath = path;
                    store = File.Exists(path) ? JsonConvert.DeserializeObject<Store>(File.ReadAllText(path)) ?? new Store() : new Store();
                }
                return store;
            }
        }

        static void Set<T>(string key, T value, Func<Store, Dictionary<string, T>> table)
        {
            lock (gate)
            {
                var d = Data;
                d.Ints.Remove(key); d.Floats.Remove(key); d.Strings.Remove(key);
                table(d)[key] = value;
                Save();
            }
        }

        static T Get<T>(string key, T defaultValue, Func<Store, Dictionary<string, T>> table)
        {
            lock (gate) return table(Data).TryGetValue(key, out var v) ? v : defaultValue;
        }

        public static void SetInt(string key, int value) => Set(key, value, s => s.Ints);
        public static void SetFloat(string key, float value) => Set(key, value, s => s.Floats);
        public static void SetString(string key, string value) => Set(key, value, s => s.Strings);
        public static int GetInt(string key, int defaultValue) => Get(key, defaultValue, s => s.Ints);
        public static int GetInt(string key) => GetInt(key, 0);
        public static float GetFloat(string key, float defaultValue) => Get(key, defaultValue, s => s.Floats);
        public static float GetFloat(string key) => GetFloat(key, 0f);
        public static string GetString(string key, string defaultValue) => Get(key, defaultValue, s => s.Strings);
        public static string GetString(string key) => GetString(key, "");

        public static bool HasKey(string key)
        {
            lock (gate) { var d = Data; return d.Ints.ContainsKey(key) || d.Floats.ContainsKey(key) || d.Strings.ContainsKey(key); }
        }

        public static void DeleteKey(string key)
        {
            lock (gate) { var d = Data; d.Ints.Remove(key); d.Floats.Remove(key); d.Strings.Remove(key); Save(); }
        }

        public static void DeleteAll()
        {
            lock (gate) { store = new Store(); storePath = FilePath; Save(); }
        }

        /// <summary>
        /// Writes a JSON file under Application.BaseFolder, while Unity keeps these preferences in
        /// a per-platform store such as the Windows registry or a plist.
        /// </summary>
        public static void Save()
        {
            lock (gate)
            {
                var d = Data;
                Directory.CreateDirectory(Path.GetDirectoryName(storePath));
                File.WriteAllText(storePath, JsonConvert.SerializeObject(d, Formatting.Indented));
            }
        }
    }
}
