// Stand-in for the engine's game object: components, activation and the messages they receive.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public sealed partial class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        bool active = true;
        internal int sceneHandle = Scene.ActiveHandle;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(typeof(Transform), name) { }
        public GameObject(string name, params Type[] components) : this(components.Contains(typeof(RectTransform)) ? typeof(RectTransform) : typeof(Transform), name)
        {
            foreach (var t in components) if (GetComponent(t) == null) AddComponent(t);
        }

        internal GameObject(Type transformType, string name)
        {
            this.name = name;
            transform = (Transform)AddComponentRaw(transformType);
        }

        public Transform transform { get; private set; }
        public GameObject gameObject => this;
        public int layer { get; set; }
        public string tag { get; set; } = "Untagged";
        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        public Scene scene => new Scene(transform.root.gameObject.IsAsset ? 0 : transform.root.gameObject.sceneHandle);
        internal bool IsAsset => transform.root.gameObject.isAsset;

        /// <summary>
        /// Only whole names match here, unlike Unity, where a name containing '/' is followed as a
        /// path through the hierarchy.
        /// </summary>
        public static GameObject Find(string name)
        {
            foreach (var o in LoadedSnapshot())
                if (o is GameObject g && !g.IsAsset && g.activeInHierarchy && g.name == name) return g;
            return null;
        }

        // ---- components ----
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            if (type == typeof(RectTransform) && !(transform is RectTransform)) return ReplaceTransform();
            if (typeof(Transform).IsAssignableFrom(type)) return type.IsInstanceOfType(transform) ? transform : null;
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var rt in req.Required)
                    if (GetComponent(rt) == null) AddComponent(ConcreteType(rt));
            if (type.IsDefined(typeof(DisallowMultipleComponent), true) && GetComponent(type) != null)
            {
                Debug.LogWarning($"Can't add component '{type.Name}' to {name} because such a component is already added to the game object!");
                return null;
            }
            var c = AddComponentRaw(type);
            if (activeInHierarchy) c.Activate();
            return c;
        }

        internal Component AddComponentRaw(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.go = this;
            components.Add(c);
            return c;
        }

        static Type ConcreteType(Type t)
        {
            if (!t.IsAbstract) return t;
            var subs = t.Assembly.GetTypes().Where(s => t.IsAssignableFrom(s) && !s.IsAbstract).ToList();
            return subs.FirstOrDefault(s => s.Name.StartsWith("Box")) ?? subs.FirstOrDefault() ?? t;
        }

        Component ReplaceTransform()
        {
            var old = transform;
            var rt = new RectTransform { go = this };
            components[components.IndexOf(old)] = rt;
            transform = rt;
            old.MoveTo(rt);
            old.Unregister();
            return rt;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();

        IEnumerable<GameObject> Descendants(bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) yield break;
            yield return this;
            foreach (Transform child in transform)
                foreach (var g in child.gameObject.Descendants(includeInactive)) yield return g;
        }

        IEnumerable<GameObject> Ancestors(bool includeInactive)
        {
            for (var t = transform; t != null; t = t.parent)
                if (includeInactive || t.gameObject.activeInHierarchy) yield return t.gameObject;
        }

        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) => Descendants(includeInactive).SelectMany(g => g.components.OfType<T>()).ToArray();
        public Component[] GetComponentsInChildren(Type type, bool includeInactive) =>
            Descendants(includeInactive).SelectMany(g => g.components.Where(type.IsInstanceOfType)).ToArray();

        public T GetComponentInParent<T>() => GetComponentInParent<T>(false);
        public T GetComponentInParent<T>(bool includeInactive) => GetComponentsInParent<T>(includeInactive).FirstOrDefault();
        public T[] GetComponentsInParent<T>(bool includeInactive) => Ancestors(includeInactive).SelectMany(g => g.components.OfType<T>()).ToArray();

        // ---- activation ----
        public void SetActive(bool value)
        {
            if (value == active) return;
            var before = ActiveStates();
            active = value;
            DispatchActivation(before);
        }

        internal void SetActiveSilently(bool value) => active = value;

        /// <summary>Active-in-hierarchy state of this object and all below it, for DispatchActivation.</summary>
        internal List<KeyValuePair<GameObject, bool>> ActiveStates() =>
            Descendants(true).Select(g => new KeyValuePair<GameObject, bool>(g, g.activeInHierarchy)).ToList();

        /// <summary>Sends Awake/OnEnable or OnDisable to the components whose object changed its active-in-hierarchy state.</summary>
        internal static void DispatchActivation(List<KeyValuePair<GameObject, bool>> before)
        {
            foreach (var pair in before)
            {
                var g = pair.Key;
                if (g.destroyed) continue;
                bool now = g.activeInHierarchy;
                if (now == pair.Value) continue;
                foreach (var c in g.components.ToList())
                    if (now) c.Activate(); else c.Deactivate();
            }
        }

        internal override void DestroyNow()
        {
            if (destroyed) return;
            bool wasActive = activeInHierarchy;
            foreach (Transform child in transform) child.gameObject.DestroyNow();
            foreach (var c in components.ToList()) c.DestroyComponent(wasActive);
            transform.SetParentSilently(null);
            components.Clear();
            Unregister();
        }
    }
}
