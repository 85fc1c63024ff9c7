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

        public T GetComponent<T>() => go.GetComponent<T>();
        public Component GetComponent(Type type) => go.GetComponent(type);
        public T[] GetComponents<T>() => go.GetComponents<T>();
        public T GetComponentInChildren<T>() => go.GetComponentInChildren<T>();
        public T[] GetComponentsInChildren<T>() => go.GetComponentsInChildren<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive) => go.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => go.GetComponentInParent<T>();
        public T GetComponentInParent<T>(bool includeInactive) => go.GetComponentInParent<T>(includeInactive);
        public T[] GetComponentsInParent<T>(bool includeInactive) => go.GetComponentsInParent<T>(includeInactive);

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

        public void StopCoroutine(IEnumerator routine) => PlayerLoop.StopRoutine(this, c => ReferenceEquals(c.root, routine));

        public void Invoke(string methodName, float time) => PlayerLoop.AddInvoke(this, methodName, time, -1f);
        public void InvokeRepeating(string methodName, float time, float repeatRate) => PlayerLoop.AddInvoke(this, methodName, time, repeatRate);
        public void CancelInvoke(string methodName) => PlayerLoop.CancelInvoke(this, methodName);
    }
}
