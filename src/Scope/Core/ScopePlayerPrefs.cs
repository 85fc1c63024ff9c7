using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using UnityEngine;

namespace Scope.Core
{
    /// <summary>
    /// A class that is meant to mirror <see cref="PlayerPrefs"/> and provide greater functionality for asynchronous usage in our services. This should be injected into any services that need this functionality.
    /// Used to ensure thread safety.
    /// </summary>
    public class ScopePlayerPrefs
    {
        /// <summary>
        /// Null until Init. While null, CheckAccess passes on every thread and PlayerPrefs is
        /// called directly.
        /// </summary>
        private Thread unityMainThread;

        private ITickProvider currentTickProvider;

        /// <summary>
        /// Defines an action and, optionally, an exception thrown from that action.
        /// WorkItems are executed by unity's main thread and calling threads are blocked waiting for that execution to complete.
        /// Only the WorkItem.Exception should ever return anything other than null, but object creation/casting might throw is as well.
        /// </summary>
        private class WorkItem
        {
            private readonly Action action;
            private readonly ManualResetEventSlim waitHandle = new ManualResetEventSlim(false);

            public Exception Exception { get; private set; }

            public WorkItem(Action action)
            {
                this.action = action;
            }

            public void Wait()
            {
                // Blocks until Execute's finally sets the handle, which also happens when the
                // action throws.
                waitHandle?.Wait();
            }

            public void Execute()
            {
                try
                {
                    action?.Invoke();
                }
                catch (Exception ex)
                {
                    // Captured here and rethrown on the waiting thread by WaitFor, so a failure is
                    // not lost on the main thread.
                    Exception = ex;
                }
                finally
                {
                    waitHandle.Set();
                }
            }
        }

        /// <summary>
        /// One shared instance. Init must run on the Unity main thread, or be given that thread.
        /// </summary>
        public static ScopePlayerPrefs Instance { get; } = new ScopePlayerPrefs();

        /// <summary>
        /// Attaches Scope PlayerPrefs to the Unity Main thread, currently the only way to run Unity API calls.
        /// </summary>
        /// <param name="tickProvider">A useful interface for getting access to the unity loop.</param>
        /// <param name="mainThread">
        /// The main thread to force calls onto - this is required for playerprefs to properly work.
        /// Defaults to the current thread, in case this constructor is called from Unity Main thread, Start, Awake etc
        /// </param>
        public void Init(ITickProvider tickProvider, Thread mainThread = null)
        {
            unityMainThread = mainThread ?? Thread.CurrentThread;

            // The previous provider is detached first, so calling Init again does not tick the
            // queue twice.
            currentTickProvider?.UnregisterTick(Tick);
            currentTickProvider = tickProvider;
            // tickProvider must not be null; by this point the old provider has already been
            // detached.
            currentTickProvider.RegisterForTick(Tick);

            // Runs anything already queued right away rather than waiting for the next tick.
            HandleQueuedActions();
        }

        /// <summary>
        /// https://docs.unity3d.com/ScriptReference/PlayerPrefs.GetInt.html
        /// </summary>
        public int GetInt(string key) => Get(key, PlayerPrefs.GetInt);

        /// <summary>
        /// https://docs.unity3d.com/ScriptReference/PlayerPrefs.GetInt.html
        /// </summary>
        public int GetInt(string key, int defaultValue) => GetWithDefault(key, defaultValue, PlayerPrefs.GetInt);

        /// <summary>
        /// https://docs.unity3d.com/ScriptReference/PlayerPrefs.GetFloat.html
        /// </summary>
        public float GetFloat(string key) => Get(key, PlayerPrefs.GetFloat);

        /// <summary>
        /// https://docs.unity3d.com/ScriptReference/PlayerPrefs.GetFloat.html
        /// </summary>
        public float GetFloat(string key, float defaultValue) => GetWithDefault(key, defaultValue, PlayerPrefs.GetFloat);

        /// <summary>
        /// https://docs.unity3d.com/ScriptReference/PlayerPrefs.GetString.html
        /// </summary>
        public string GetString(string key) => Get(key, PlayerPrefs.GetString);

        /// <summary>
        /// https://docs.unity3d.com/ScriptReference/PlayerPrefs.GetString.html
        /// </summary>
        public string GetString(string key, string defaultValue) => GetWithDefault(key, defaultValue, PlayerPrefs.GetString);

        /// <summary>
        /// https://docs.unity3d.com/ScriptReference/PlayerPrefs.SetInt.html
        /// </summary>
        public void SetInt(string key, int value) => Set(key, value, PlayerPrefs.SetInt);

        /// <summary>
        /// https://docs.unity3d.com/ScriptReference/PlayerPrefs.SetFloat.html
        /// </summary>
        public void SetFloat(string key, float value) => Set(key, value, PlayerPrefs.SetFloat);

        /// <summary>
        /// https://docs.unity3d.com/ScriptReference/PlayerPrefs.SetString.html
        /// </summary>
        public void SetString(string key, string value) => Set(key, value, PlayerPrefs.SetString);

        /// <summary>
        /// https://docs.unity3d.com/ScriptReference/PlayerPrefs.HasKey.html
        /// </summary>
        public bool HasKey(string key)
        {
            // Fast path: keys known to be missing or already cached are answered without going to
            // the main thread.
            lock (cacheLock)
            {
                if (hasNoKey.Contains(key))
                {
                    return false;
                }

                if (cache.ContainsKey(key))
                {
                    return true;
                }
            }

            WaitFor(() =>
            {
                lock (cacheLock)
                {
                    if (PlayerPrefs.HasKey(key))
                    {
                        if (!cache.ContainsKey(key))
                        {
                            // A null placeholder records that the key exists without reading its
                            // value. TryGetFromCache rejects null, so a later Get still reads
                            // PlayerPrefs.
                            CacheValue(key, null);
                        }
                    } else
                    {
                        // Remembers the miss. CacheValue removes the key from this set when it is
                        // later set or read.
                        hasNoKey.Add(key);
                    }
                }
            });

            lock (cacheLock)
            {
                // Re-read under the lock after the main thread has updated the cache.
                return cache.ContainsKey(key);
            }
        }

        /// <summary>
        /// https://docs.unity3d.com/ScriptReference/PlayerPrefs.DeleteKey.html
        /// </summary>
        public void DeleteKey(string key)
        {
            WaitFor(() =>
            {
                // The key is not added to hasNoKey, so the next HasKey asks PlayerPrefs again.
                PlayerPrefs.DeleteKey(key);

                lock (cacheLock)
                {
                    if (cache.ContainsKey(key))
                    {
                        cache.Remove(key);
                    }
                }
            });
        }

        /// <summary>
        /// https://docs.unity3d.com/ScriptReference/PlayerPrefs.DeleteAll.html
        /// </summary>
        public void DeleteAll()
        {
            WaitFor(() =>
            {
                PlayerPrefs.DeleteAll();

                lock (cacheLock)
                {
                    // hasNoKey is left as is; every key in it is still absent after a full delete.
                    cache.Clear();
                }
            });
        }

        /// <summary>
        /// https://docs.unity3d.com/ScriptReference/PlayerPrefs.Save.html
        /// </summary>
        public void Save()
        {
            WaitFor(() =>
            {
                PlayerPrefs.Save();
            });
        }

        private readonly Dictionary<string, object> cache = new Dictionary<string, object>();

        private readonly HashSet<string> hasNoKey = new HashSet<string>();

        private readonly object cacheLock = new object();

        private readonly object queueLock = new object();

        private readonly List<WorkItem> pending = new List<WorkItem>();

        /// <summary>
        /// Called on the main thread each tick; this is what drains work queued by other threads.
        /// </summary>
        private void Tick(float time)
        {
            HandleQueuedActions();
        }

        private void HandleQueuedActions()
        {
            List<WorkItem> toProcess;

            lock (queueLock)
            {
                // Copy and clear under the lock, then run outside it. Items queued during
                // execution wait for the next tick.
                toProcess = pending.ToList();
                pending.Clear();
            }

            foreach (WorkItem item in toProcess)
            {
                item.Execute();
            }
        }

        private T Get<T>(string key, Func<string, T> method)
        {
            T value = default(T);
            // A cached value of a different type, such as an int read through GetFloat, misses
            // here. The fresh read then overwrites the cache entry.
            if (TryGetFromCache(key, out value))
            {
                return value;
            }

            WaitFor(() =>
            {
                value = method(key);
                // The lambda writes the captured value; it is read only after WaitFor has
                // returned. A missing key's default is not cached, so HasKey stays false.
                if (PlayerPrefs.HasKey(key)) CacheValue(key, value);
            });            

            return value;
        }

        private T GetWithDefault<T>(string key, T defaultValue, Func<string, T, T> method)
        {
            T value = default(T);
            if (TryGetFromCache(key, out value))
            {
                return value;
            }

            WaitFor(() => {
                value = method(key, defaultValue);
                if (PlayerPrefs.HasKey(key)) CacheValue(key, value);
            });

            return value;
        }

        private bool TryGetFromCache<T>(string key, out T value)
        {
            lock (cacheLock)
            {
                if (cache.TryGetValue(key, out object queryValue) && queryValue is T)
                {
                        value = (T)queryValue;
                        return true;
                }
            }

            value = default(T);
            return false;
        }

        private void Set<T>(string key, T value, Action<string, T> method)
        {
            // The cache is updated before the write, so readers on any thread see the new value
            // even before the main thread runs the Set.
            CacheValue(key, value);
            WaitFor(() => method(key, value));
        }

        private void CacheValue(string key, object value)
        {
            lock (cacheLock)
            {
                cache[key] = value;
                hasNoKey.Remove(key);
            }
        }

        private bool CheckAccess()
        {
            return unityMainThread == null || Thread.CurrentThread.Equals(unityMainThread);
        }

        private void WaitFor(Action action)
        {
            // On the main thread the action runs inline. Queuing it there would block the only
            // thread that drains the queue.
            if (CheckAccess())
            {
                action();
                return;
            }

            WorkItem item = new WorkItem(action);

            lock (queueLock)
            {
                pending.Add(item);
            }

            // The caller blocks until the next tick drains the queue; without ticks it waits
            // indefinitely.
            item.Wait();

            if (item.Exception != null)
            {
                // The action's exception surfaces on the calling thread.
                throw item.Exception;
            }
        }
    }
}
