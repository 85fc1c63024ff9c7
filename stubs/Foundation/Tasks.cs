// Stand-in for the Foundation task library (Foundation.Tasks): hands work from any thread to the main thread.
using System;
using System.Collections.Concurrent;
using UnityEngine;

namespace Foundation.Tasks
{
    /// <summary>
    /// Lives on a hidden GameObject made on first use; its Update, called by the player loop on the
    /// main thread, runs the actions queued by RunOnMainThread from any thread.
    /// </summary>
    public class TaskManager : MonoBehaviour
    {
        private static readonly ConcurrentQueue<Action> Pending = new ConcurrentQueue<Action>();
        private static readonly object Gate = new object();
        private static TaskManager instance;

        public static TaskManager Instance
        {
            get
            {
                lock (Gate)
                {
                    if (instance == null)
                    {
                        var go = new GameObject("TaskManager") { hideFlags = HideFlags.HideAndDontSave };
                        DontDestroyOnLoad(go);
                        instance = go.AddComponent<TaskManager>();
                    }
                    return instance;
                }
            }
        }

        public void RunOnMainThread(Action action) => Pending.Enqueue(action);

        private void Update()
        {
            while (Pending.TryDequeue(out Action action))
            {
                try { action(); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }
    }
}
