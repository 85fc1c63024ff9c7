// Stand-in for the engine's player loop and clock: frames, Start/Update/LateUpdate, coroutines, Invoke and deferred Destroy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace UnityEngine
{
    /// <summary>Runs the simulated frames. Hosts call Run (until Application.Quit) or Step; tests call Reset between cases.</summary>
    public static class PlayerLoop
    {
        /// <summary>Simulated seconds per frame (unscaled).</summary>
        public static float FrameTime = 1f / 60f;
        /// <summary>When set, Run sleeps so that frames follow the wall clock; off by default (frames run as fast as they can).</summary>
        public static bool RealTimePacing;

        static readonly List<Coroutine> routines = new List<Coroutine>();
        static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
        static readonly List<KeyValuePair<Object, double>> pendingDestroy = new List<KeyValuePair<Object, double>>();
        internal static int MainThreadId;
        internal static bool quitRequested;

        class InvokeEntry { public MonoBehaviour target; public string method; public double time; public float repeat; }

        public static void Run()
        {
            var clock = System.Diagnostics.Stopwatch.StartNew();
            while (!quitRequested)
            {
                Step();
                if (RealTimePacing)
                {
                    var wait = Time.unscaledTimeAsDouble - clock.Elapsed.TotalSeconds;
                    if (wait > 0) Thread.Sleep(TimeSpan.FromSeconds(wait));
                }
            }
            foreach (var c in Components()) c.SendMessageToSelf("OnApplicationQuit");
        }

        static List<Component> Components() => Object.LoadedSnapshot().OfType<Component>().Where(c => c.go != null && !c.go.IsAsset).ToList();

        static bool Live(Component c) => !c.destroyed && c.enableSent && c.go.activeInHierarchy;

        public static void Step()
        {
            MainThreadId = Thread.CurrentThread.ManagedThreadId;
            Application.FlushThreadedLogs();
            Time.frameCount++;
            for (int pass = 0; pass < 10; pass++)
            {
                var toStart = Components().Where(c => !c.started && Live(c)).ToList();
                if (toStart.Count == 0) break;
                foreach (var c in toStart)
                {
                    if (c.started || !Live(c)) continue;
                    c.started = true;
                    if (c.SendMessageToSelf("Start") is IEnumerator e && c is MonoBehaviour mb) mb.StartCoroutine(e);
                }
            }
            var comps = Components();
            // Fixed steps catch up with the scaled clock without any limit. Unity caps the
            // catch-up per frame through Time.maximumDeltaTime, so a large FrameTime or timeScale
            // runs more FixedUpdate calls here than in Unity.
            while (Time.fixedTimeAsDouble + Time.fixedDeltaTime <= Time.timeAsDouble)
            {
                Time.fixedTimeAsDouble += Time.fixedDeltaTime;
                Send(comps, "FixedUpdate");
            }
            Send(comps, "Update");
            RunInvokes();
            StepRoutines(endOfFrame: false);
            Send(comps, "LateUpdate");
            StepRoutines(endOfFrame: true);
            ProcessDestroys();
            Time.Advance(FrameTime);
        }

        static void Send(List<Component> comps, string message)
        {
            foreach (var c in comps)
                if (c.started && Live(c)) c.SendMessageToSelf(message);
        }

        /// <summary>Destroys every loaded object and clears the clock, the quit flag, pending work, registered resources and log listeners;
        /// until the next Step, any thread counts as the main thread for log events.</summary>
        public static void Reset()
        {
            for (int pass = 0; pass < 5; pass++)
            {
                var all = Object.LoadedSnapshot();
                if (all.Count == 0) break;
                foreach (var o in all.OfType<GameObject>().Where(g => g.transform.parent == null)) Object.DestroyImmediate(o);
                foreach (var o in Object.LoadedSnapshot()) Object.DestroyImmediate(o);
            }
            lock (routines) routines.Clear();
            lock (invokes) invokes.Clear();
            lock (pendingDestroy) pendingDestroy.Clear();
            quitRequested = false;
            MainThreadId = 0;
            Time.ResetClock();
            Resources.Clear();
            Application.ResetLogging();
            Debug.ResetLogger();
        }

        // ---- destroy ----
        internal static void ScheduleDestroy(Object obj, float delay)
        {
            lock (pendingDestroy) pendingDestroy.Add(new KeyValuePair<Object, double>(obj, Time.timeAsDouble + delay));
        }

        static void ProcessDestroys()
        {
            List<Object> due;
            lock (pendingDestroy)
            {
                due = pendingDestroy.Where(p => p.Value <= Time.timeAsDouble).Select(p => p.Key).ToList();
                pendingDestroy.RemoveAll(p => p.Value <= Time.timeAsDouble);
            }
            foreach (var o in due) Object.DestroyImmediate(o);
        }

        // ---- invoke ----
        internal static void AddInvoke(MonoBehaviour target, string method, float time, float repeat)
        {
            lock (invokes) invokes.Add(new InvokeEntry { target = target, method = method, time = Time.timeAsDouble + time, repeat = repeat });
        }

        internal static void CancelInvoke(MonoBehaviour target, string method)
        {
            lock (invokes) invokes.RemoveAll(i => i.target == target && (method == null || i.method == method));
        }

        static void RunInvokes()
        {
            List<InvokeEntry> due;
            lock (invokes) due = invokes.Where(i => i.time <= Time.timeAsDouble).ToList();
            foreach (var i in due)
            {
                lock (invokes)
                {
                    if (!invokes.Contains(i)) continue;
                    if (i.repeat > 0) i.time += i.repeat; else invokes.Remove(i);
                }
                if (i.target.destroyed) continue;
                var m = Component.FindMethod(i.target.GetType(), i.method);
                if (m == null) Debug.LogError($"Trying to Invoke method: {i.target.GetType().Name}.{i.method} couldn't be called.");
                else Component.CallLogged(i.target, m);
            }
        }

        // ---- coroutines ----
        internal static Coroutine StartRoutine(Component owner, IEnumerator routine, string methodName)
        {
            var c = new Coroutine { owner = owner, root = routine, methodName = methodName };
            c.stack.Push(routine);
            lock (routines) routines.Add(c);
            Advance(c);
            return c;
        }

        internal static void StopRoutine(Component owner, Func<Coroutine, bool> match)
        {
            lock (routines)
                foreach (var c in routines.Where(c => c.owner == owner && match(c)).ToList()) { c.finished = true; routines.Remove(c); }
        }

        internal static void StopRoutines(Component owner, bool invokesToo)
        {
            StopRoutine(owner, c => true);
            if (invokesToo && owner is MonoBehaviour mb) CancelInvoke(mb, null);
        }

        /// <summary>Runs the coroutine until it yields something to wait for, or ends.</summary>
        static void Advance(Coroutine c)
        {
            c.waitFor = null;
            while (!c.finished)
            {
                if (c.stack.Count == 0) { Finish(c); return; }
                var top = c.stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e, c.owner); Finish(c); return; }
                if (!moved) { c.stack.Pop(); continue; }
                var y = top.Current;
                if (y is IEnumerator nested) { c.stack.Push(nested); continue; }
                c.waitFor = y;
                c.readyFrame = y is WaitForEndOfFrame ? Time.frameCount : Time.frameCount + 1;
                if (y is WaitForSeconds w) c.resumeTime = Time.timeAsDouble + w.seconds;
                return;
            }
        }

        static void Finish(Coroutine c)
        {
            c.finished = true;
            lock (routines) routines.Remove(c);
        }

        static bool Ready(Coroutine c, bool endOfFrame)
        {
            if (c.finished || c.owner == null || c.owner.destroyed) return false;
            if (Time.frameCount < c.readyFrame) return false;
            if ((c.waitFor is WaitForEndOfFrame) != endOfFrame) return false;
            switch (c.waitFor)
            {
                case WaitForSeconds _: return Time.timeAsDouble >= c.resumeTime;
                case Coroutine other: return other.finished;
                case AsyncOperation op: return op.isDone;
                default: return true;
            }
        }

        static void StepRoutines(bool endOfFrame)
        {
            List<Coroutine> snapshot;
            lock (routines) snapshot = routines.ToList();
            foreach (var c in snapshot)
            {
                if (c.owner != null && c.owner.destroyed) { Finish(c); continue; }
                if (Ready(c, endOfFrame)) Advance(c);
            }
        }
    }

    public static class Time
    {
        internal static double timeAsDouble, unscaledTimeAsDouble, fixedTimeAsDouble;
        /// <summary>
        /// Inside FixedUpdate this still reads the frame clock. Unity returns the fixed-step time
        /// there.
        /// </summary>
        public static float time => (float)timeAsDouble;
        /// <summary>
        /// This is the simulated unscaled clock, advanced by FrameTime at the end of each Step, so
        /// it stays still within a frame. Unity's value follows real time.
        /// </summary>
        public static float realtimeSinceStartup => (float)unscaledTimeAsDouble;
        /// <summary>
        /// Inside FixedUpdate this still gives the frame step. Unity returns fixedDeltaTime there.
        /// </summary>
        public static float deltaTime => PlayerLoop.FrameTime * timeScale;
        public static float unscaledDeltaTime => PlayerLoop.FrameTime;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; internal set; }

        internal static void Advance(float frame)
        {
            unscaledTimeAsDouble += frame;
            timeAsDouble += frame * (double)timeScale;
        }

        internal static void ResetClock()
        {
            timeAsDouble = unscaledTimeAsDouble = fixedTimeAsDouble = 0;
            frameCount = 0;
            timeScale = 1f;
        }
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal Component owner;
        internal IEnumerator root;
        internal string methodName;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object waitFor;
        internal int readyFrame;
        internal double resumeTime;
        internal bool finished;
        internal Coroutine() { }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    /// <summary>A yield instruction that the loop polls each frame through keepWaiting (it is an IEnumerator that runs while keepWaiting).</summary>
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }

    public sealed class WaitForSecondsRealtime : CustomYieldInstruction
    {
        double until = -1;
        public float waitTime { get; set; }
        public WaitForSecondsRealtime(float time) { waitTime = time; }

        public override bool keepWaiting
        {
            get
            {
                if (until < 0) until = Time.unscaledTimeAsDouble + waitTime;
                bool wait = Time.unscaledTimeAsDouble < until;
                if (!wait) until = -1;
                return wait;
            }
        }
    }

    /// <summary>An operation that finishes later; coroutines yielding it resume once isDone. Subclasses report progress and call Complete.</summary>
    public class AsyncOperation : YieldInstruction
    {
        bool done;
        Action<AsyncOperation> completedHandlers;
        public virtual bool isDone => done;

        /// <summary>Marks the operation done and calls the completed handlers.</summary>
        protected internal void Complete()
        {
            done = true;
            var h = completedHandlers;
            completedHandlers = null;
            h?.Invoke(this);
        }
    }
}
