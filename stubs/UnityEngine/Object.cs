// Stand-in for the engine's base object: identity, names, deferred destruction, cloning and lookup of loaded objects.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;

namespace UnityEngine
{
    [Flags]
    public enum HideFlags
    {
        None = 0, HideInHierarchy = 1, HideInInspector = 2, DontSaveInEditor = 4, NotEditable = 8,
        DontSaveInBuild = 16, DontUnloadUnusedAsset = 32, DontSave = 52, HideAndDontSave = 61
    }

    public partial class Object
    {
        static int nextId;
        internal static readonly SortedDictionary<int, Object> Loaded = new SortedDictionary<int, Object>();
        int instanceId;
        internal bool destroyed;
        internal bool isAsset;
        string objectName = "";

        public Object() { Register(); }

        void Register()
        {
            lock (Loaded) { instanceId = ++nextId; destroyed = false; Loaded[instanceId] = this; }
        }

        internal void Unregister()
        {
            destroyed = true;
            lock (Loaded) Loaded.Remove(instanceId);
        }

        internal static List<Object> LoadedSnapshot() { lock (Loaded) return Loaded.Values.ToList(); }

        public virtual string name { get => objectName; set => objectName = value; }
        public HideFlags hideFlags { get; set; }
        public override int GetHashCode() => instanceId;
        public override string ToString() => destroyed ? "null" : $"{name} ({GetType().FullName})";

        public override bool Equals(object other)
        {
            if (other != null && !(other is Object)) return false;
            return this == (Object)other;
        }

        static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;

        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);

        // ---- destruction ----
        public static void Destroy(Object obj) => Destroy(obj, 0f);
        public static void Destroy(Object obj, float t)
        {
            if (IsNull(obj)) return;
            PlayerLoop.ScheduleDestroy(obj, t);
        }
        public static void DestroyImmediate(Object obj) => DestroyImmediate(obj, false);
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets)
        {
            // allowDestroyingAssets is not read here, so assets are destroyed like any other
            // object. Unity refuses to destroy an asset unless that flag is true, and logs an
            // error instead.
            if (!IsNull(obj)) obj.DestroyNow();
        }

        /// <summary>Destroys the object at once; GameObject and Component send their messages.</summary>
        internal virtual void DestroyNow() => Unregister();

        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null) go.transform.root.gameObject.sceneHandle = SceneManagement.Scene.DontDestroyOnLoadHandle;
        }

        // ---- lookup ----
        static bool InScene(Object o)
        {
            if (o.destroyed) return false;
            var go = o as GameObject ?? (o as Component)?.gameObject;
            if (go == null) return true;
            return !go.IsAsset && go.activeInHierarchy;
        }

        public static T[] FindObjectsOfType<T>() where T : Object => FindObjectsOfType<T>(false);
        public static T[] FindObjectsOfType<T>(bool includeInactive) where T : Object =>
            LoadedSnapshot().OfType<T>().Where(o => includeInactive ? !IsAssetObject(o) && !o.destroyed : InScene(o)).ToArray();
        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();

        static bool IsAssetObject(Object o) => (o as GameObject ?? (o as Component)?.gameObject)?.IsAsset ?? o.isAsset;

        // ---- cloning ----
        public static Object Instantiate(Object original) => InstantiateCore(original, null, null, null, true);
        public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace) =>
            InstantiateCore(original, parent, null, null, instantiateInWorldSpace);
        public static T Instantiate<T>(T original) where T : Object => (T)Instantiate((Object)original);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Instantiate(original, parent, false);
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object =>
            (T)Instantiate((Object)original, parent, worldPositionStays);

        static Object InstantiateCore(Object original, Transform parent, Vector3? position, Quaternion? rotation, bool worldStays)
        {
            if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            var srcGo = original as GameObject ?? (original as Component)?.gameObject;
            if (srcGo == null)
            {
                var copy = original.CloneObject();
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<Object, Object>();
            var root = CloneTree(srcGo, map);
            root.name = srcGo.name + "(Clone)";
            var t = root.transform;
            var src = srcGo.transform;
            if (parent != null) t.SetParent(parent, false);
            if (position.HasValue) { t.position = position.Value; t.rotation = rotation.Value; }
            else if (worldStays) { t.position = src.position; t.rotation = src.rotation; }
            foreach (var pair in map) CopySerialized(pair.Key, pair.Value, map);
            root.SetActive(srcGo.activeSelf);
            return map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.transform.GetType(), src.name) { layer = src.layer, tag = src.tag, hideFlags = src.hideFlags };
            go.SetActiveSilently(false);
            map[src] = go;
            map[src.transform] = go.transform;
            var st = src.transform;
            go.transform.localPosition = st.localPosition;
            go.transform.localRotation = st.localRotation;
            go.transform.localScale = st.localScale;
            foreach (var c in src.components)
                if (!(c is Transform)) map[c] = go.AddComponentRaw(c.GetType());
            foreach (Transform child in st)
            {
                var cc = CloneTree(child.gameObject, map);
                cc.transform.SetParent(go.transform, false);
                cc.SetActiveSilently(child.gameObject.activeSelf);
            }
            return go;
        }

        /// <summary>Clone of a non-GameObject object (assets such as meshes or materials); a shallow copy unless overridden.</summary>
        protected internal virtual Object CloneObject()
        {
            if (IsEngineType(GetType()))
            {
                var copy = (Object)MemberwiseClone();
                copy.Register();
                copy.isAsset = false;
                return copy;
            }
            var clone = (Object)CreateRaw(GetType());
            CopySerialized(this, clone, new Dictionary<Object, Object>());
            return clone;
        }

        static readonly Assembly EngineAssembly = typeof(Object).Assembly;
        static readonly HashSet<Type> CoreTypes = new HashSet<Type>
            { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(Transform), typeof(GameObject), typeof(ScriptableObject) };
        internal static bool IsEngineType(Type t) => t.Assembly == EngineAssembly;

        static object CreateRaw(Type t)
        {
            try { return Activator.CreateInstance(t, true); }
            catch (MissingMethodException) { return FormatterServices.GetUninitializedObject(t); }
        }

        static void CopySerialized(Object src, Object dst, Dictionary<Object, Object> map)
        {
            if (src is Behaviour sb && dst is Behaviour db) db.enabledField = sb.enabledField;
            if (!(src is GameObject)) CopyFields(src, dst, map, 0);
        }

        static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth)
        {
            (src as ISerializationCallbackReceiver)?.OnBeforeSerialize();
            for (var t = src.GetType(); t != null && t != typeof(object) && !CoreTypes.Contains(t); t = t.BaseType)
            {
                bool engine = IsEngineType(t);
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsNotSerialized) continue;
                    if (!engine && (f.IsInitOnly || !(f.IsPublic || f.IsDefined(typeof(SerializeField), true)) || !IsSerializable(f.FieldType))) continue;
                    f.SetValue(dst, CopyValue(f.GetValue(src), map, depth));
                }
            }
            (dst as ISerializationCallbackReceiver)?.OnAfterDeserialize();
        }

        static bool IsFramework(Type t) => t.Assembly == typeof(object).Assembly || t.Assembly.GetName().Name.StartsWith("System");

        static bool IsSerializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && IsSerializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializable(t.GetGenericArguments()[0]);
            if (IsEngineType(t) && t.IsValueType) return true;
            return t.IsSerializable && !IsFramework(t) && !t.IsAbstract && !typeof(Delegate).IsAssignableFrom(t);
        }

        static object CopyValue(object v, Dictionary<Object, Object> map, int depth)
        {
            // A null field stays null in the clone. Unity's serializer cannot store null for a
            // plain serializable class and puts a new default instance there instead.
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out var c) ? c : o;
            var t = v.GetType();
            // Past depth 10, the value is shared with the original rather than copied. Unity's
            // serializer stops at its depth limit of 10 and warns.
            if (t.IsPrimitive || t.IsEnum || v is string || depth > 10) return v;
            if (v is Array a)
            {
                var na = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) na.SetValue(CopyValue(a.GetValue(i), map, depth + 1), i);
                return na;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var nl = (IList)Activator.CreateInstance(t);
                foreach (var e in (IList)v) nl.Add(CopyValue(e, map, depth + 1));
                return nl;
            }
            if (IsFramework(t) || !t.IsSerializable || typeof(Delegate).IsAssignableFrom(t)) return v;
            if (t.IsValueType && IsEngineType(t)) return v;
            var copy = t.IsValueType ? FormatterServices.GetUninitializedObject(t) : CreateRaw(t);
            CopyFields(v, copy, map, depth + 1);
            return copy;
        }
    }
}
