// Stand-in for the engine's Component, Behaviour and MonoBehaviour: the messages (Awake, OnEnable, Start, ...), coroutines and Invoke.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public partial class Component : Object
    {
        internal GameObject go;
        internal bool awoken, enableSent, started;

        public GameObject gameObject => go;
        public Transform transform => go?.transform;
        public override string name { get => go?.name; set { if (go != null) go.name = value; } }
        public string tag { get => go.tag; set => go.tag = value; }
        public bool CompareTag(string t) => go.CompareTag(t);

        public T GetComponent<T>() => go.GetComponent<T>();
        public Component GetComponent(Type type) => go.GetComponent(type);
        public Component GetComponent(string type) => go.GetComponent(type);
        public bool TryGetComponent<T>(out T component) => go.TryGetComponent(out component);
        public bool TryGetComponent(Type type, out Component component) => go.TryGetComponent(type, out component);
        public T[] GetComponents<T>() => go.GetComponents<T>();
        public void GetComponents<T>(List<T> results) => go.GetComponents(results);
        public Component[] GetComponents(Type type) => go.GetComponents(type);
        public T GetComponentInChildren<T>() => go.GetComponentInChildren<T>();
        public T GetComponentInChildren<T>(bool includeInactive) => go.GetComponentInChildren<T>(includeInactive);
        public Component GetComponentInChildren(Type type) => go.GetComponentInChildren(type);
        public Component GetComponentInChildren(Type type, bool includeInactive) => go.GetComponentInChildren(type, includeInactive);
        public T[] GetComponentsInChildren<T>() => go.GetComponentsInChildren<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive) => go.GetComponentsInChildren<T>(includeInactive);
        public void GetComponentsInChildren<T>(bool includeInactive, List<T> results) => go.GetComponentsInChildren(includeInactive, results);
        public void GetComponentsInChildren<T>(List<T> results) => go.GetComponentsInChildren(results);
        public Component[] GetComponentsInChildren(Type type) => go.GetComponentsInChildren(type);
        public Component[] GetComponentsInChildren(Type type, bool includeInactive) => go.GetComponentsInChildren(type, includeInactive);
        public T GetComponentInParent<T>() => go.GetComponentInParent<T>();
        public T GetComponentInParent<T>(bool includeInactive) => go.GetComponentInParent<T>(includeInactive);
        public Component GetComponentInParent(Type type) => go.GetComponentInParent(type);
        public T[] GetComponentsInParent<T>() => go.GetComponentsInParent<T>();
        public T[] GetComponentsInParent<T>(bool includeInactive) => go.GetComponentsInParent<T>(includeInactive);
        public void GetComponentsInParent<T>(bool includeInactive, List<T> results) => go.GetComponentsInParent(includeInactive, results);
        public Component[] GetComponentsInParent(Type type, bool includeInactive = false) => go.GetComponentsInParent(type, includeInactive);

        internal virtual bool EnabledForMessages => true;

        /// <summary>Called when the object becomes active in the hierarchy: Awake once, then OnEnable when enabled.</summary>
        internal void Activate()
        {
            if (go == null || go.IsAsset || destroyed) return;
            if (!awoken)
            {
                awoken = true;
                SendMessageToSelf("Awake");
                if (destroyed || !go.activeInHierarchy) return;
            }
            if (EnabledForMessages && !enableSent) { enableSent = true; SendMessageToSelf("OnEnable"); }
        }

        internal void Deactivate()
        {
            if (enableSent) { enableSent = false; SendMessageToSelf("OnDisable"); }
            PlayerLoop.StopRoutines(this, invokesToo: false);
        }

        internal override void DestroyNow()
        {
            if (this is Transform) { Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead."); return; }
            DestroyComponent(true);
        }

        internal void DestroyComponent(bool wasActive)
        {
            if (destroyed) return;
            Deactivate();
            if (awoken) SendMessageToSelf("OnDestroy");
            PlayerLoop.StopRoutines(this, invokesToo: true);
            go?.components.Remove(this);
            Unregister();
        }

        static readonly Dictionary<KeyValuePair<Type, string>, MethodInfo> MethodCache = new Dictionary<KeyValuePair<Type, string>, MethodInfo>();

        /// <summary>The parameterless instance method of that name on the object's class or its bases, any visibility.</summary>
        internal static MethodInfo FindMethod(Type type, string method)
        {
            var key = new KeyValuePair<Type, string>(type, method);
            lock (MethodCache)
            {
                if (MethodCache.TryGetValue(key, out var m)) return m;
                for (var t = type; t != null && m == null; t = t.BaseType)
                    m = t.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                return MethodCache[key] = m;
            }
        }

        internal bool HasMessage(string method) => FindMethod(GetType(), method) != null;

        /// <summary>Calls the message method when present; an exception is logged, as the engine does.</summary>
        internal object SendMessageToSelf(string method) => CallLogged(this, FindMethod(GetType(), method));

        internal static object CallLogged(object target, MethodInfo m)
        {
            if (m == null) return null;
            try { return m.Invoke(target, null); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e, target as Object); }
            catch (Exception e) { Debug.LogException(e, target as Object); }
            return null;
        }
    }

    public partial class Behaviour : Component
    {
        internal bool enabledField = true;

        public bool enabled
        {
            get => enabledField;
            set
            {
                if (enabledField == value) return;
                enabledField = value;
                if (go == null || !go.activeInHierarchy || go.IsAsset) return;
                if (value) Activate();
                else if (enableSent) { enableSent = false; SendMessageToSelf("OnDisable"); }
            }
        }

        public bool isActiveAndEnabled => enabledField && enableSent && go != null && go.activeInHierarchy;
        internal override bool EnabledForMessages => enabledField;
    }

    public partial class MonoBehaviour : Behaviour
    {
        public bool useGUILayout { get; set; } = true;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (go == null || !go.activeInHierarchy)
            {
                Debug.LogError($"Coroutine couldn't be started because the game object '{name}' is inactive!");
                return null;
            }
            return PlayerLoop.StartRoutine(this, routine, null);
        }

        public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);

        public Coroutine StartCoroutine(string methodName, object value)
        {
            var m = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (m == null) { Debug.LogError($"Coroutine '{methodName}' couldn't be started!"); return null; }
            var routine = (IEnumerator)m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { value });
            var c = StartCoroutine(routine);
            if (c != null) c.methodName = methodName;
            return c;
        }

        public void StopCoroutine(IEnumerator routine) => PlayerLoop.StopRoutine(this, c => ReferenceEquals(c.root, routine));
        public void StopCoroutine(Coroutine routine) => PlayerLoop.StopRoutine(this, c => ReferenceEquals(c, routine));
        public void StopCoroutine(string methodName) => PlayerLoop.StopRoutine(this, c => c.methodName == methodName);
        public void StopAllCoroutines() => PlayerLoop.StopRoutines(this, invokesToo: false);

        public void Invoke(string methodName, float time) => PlayerLoop.AddInvoke(this, methodName, time, -1f);
        public void InvokeRepeating(string methodName, float time, float repeatRate) => PlayerLoop.AddInvoke(this, methodName, time, repeatRate);
        public void CancelInvoke() => PlayerLoop.CancelInvoke(this, null);
        public void CancelInvoke(string methodName) => PlayerLoop.CancelInvoke(this, methodName);
        public bool IsInvoking() => PlayerLoop.IsInvoking(this, null);
        public bool IsInvoking(string methodName) => PlayerLoop.IsInvoking(this, methodName);

        public static void print(object message) => Debug.Log(message);
    }
}
