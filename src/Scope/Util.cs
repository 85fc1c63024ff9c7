/*
 * Static helpers for Unity code: screen-space and vector arithmetic, color blending, running a
 * coroutine synchronously, collecting components across scenes, computing root-local bounds from
 * mesh renderers, and a breadth-first search that links components of one type to their nearest
 * ancestor of that type. The bounds and search helpers build their results through small private
 * or local functions that feed one another.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Scope.Extensions;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Scope
{
    public static class Util
    {
        // editor screenspace is inverted and must be changed into the proper screen space for the camera to use expecting to be bottom left
        public static Vector3 EditorScreenSpaceToScreenSpace(Camera cam, Vector3 point)
        {
            // screen space is bottom left pixel coords
            return new Vector3(point.x, cam.pixelHeight - point.y, point.z);
        }

        /// <summary>
        /// Number of decimal places Round keeps.
        /// </summary>
        private static int RoundPrecision = 3;

        /// <summary>
        /// Example: 1.23449 times 1000 is 1234.49, which rounds to 1234 and divides back to 1.234.
        /// </summary>
        public static Vector3 Round(Vector3 val)
        {
            // power of 10
            var pow = Mathf.Pow(10, RoundPrecision);

            return new Vector3(
                Mathf.Round(val.x * pow) / pow,
                Mathf.Round(val.y * pow) / pow,
                Mathf.Round(val.z * pow) / pow);
        }

        public static bool QuaternionFuzzyCompare(Quaternion q1, Quaternion q2, float tolerance)
        {
            // Each of the four components must differ by strictly less than tolerance, so a zero
            // tolerance never matches.
            return (Mathf.Abs(q1.x - q2.x) < tolerance &&
                Mathf.Abs(q1.y - q2.y) < tolerance &&
                Mathf.Abs(q1.z - q2.z) < tolerance &&
                Mathf.Abs(q1.w - q2.w) < tolerance);
        }

        /// <summary>
        /// Mathf.Lerp clamps factor to 0..1, and alpha stays source.a whatever the factor.
        /// </summary>
        public static Color LerpPreserveAlpha(Color source, Color target, float factor)
        {
            return new Color(
                Mathf.Lerp(source.r, target.r, factor),
                Mathf.Lerp(source.g, target.g, factor),
                Mathf.Lerp(source.b, target.b, factor),
                source.a);
        }

        public static void Run(CustomYieldInstruction coroutine)
        {
            Run(coroutine.ToIEnumerator());
        }

        public static void Run(YieldInstruction coroutine)
        {
            Run(coroutine.ToIEnumerator());
        }

        /// <summary>
        /// Steps the coroutine to completion on the calling thread. When a step yields another
        /// IEnumerator, that one is pushed and stepped first, so nested coroutines run depth-first.
        /// Any other yielded value, such as WaitForSeconds, is passed over without waiting.
        /// </summary>
        public static void Run(IEnumerator enumerator)
        {
            if (enumerator == null)
                return;

            var stack = new Stack<IEnumerator>();
            stack.Push(enumerator);
            while (stack.Count > 0)
            {
                var top = stack.Peek();
                if (!top.MoveNext())
                {
                    stack.Pop();
                }

                if (top.Current != null && top.Current is IEnumerator)
                {
                    stack.Push(top.Current as IEnumerator);
                }
            }
        }

        public static Vector3 Div(Vector3 a, Vector3 b)
        {
            // A zero divisor component yields 1 instead of dividing, so Div((4, 6, 8), (2, 0, 4))
            // gives (2, 1, 2).
            return new Vector3(b.x == 0 ? 1 : a.x / b.x, b.y == 0 ? 1 : a.y / b.y, b.z == 0 ? 1 : a.z / b.z);
        }

        public static Vector3 Mul(Vector3 a, Vector3 b)
        {
            return Vector3.Scale(a, b);
        }

        public static IEnumerable<T> FindAllGameObjectsOfTypeInScene<T>()
        {
            return FindAllGameObjectsOfTypeInScene<T>(SceneManager.GetActiveScene());
        }

        public static IEnumerable<T> FindAllGameObjectsOfTypeInScene<T>(UnityEngine.SceneManagement.Scene scene)
        {
            // The true argument includes components on inactive objects.
            return scene.GetRootGameObjects().SelectMany(root => root.GetComponentsInChildren<T>(true));
        }

        public static IEnumerable<T> FindAllGameObjectsOfTypeInAllScenes<T>()
        {
            List<T> ret = new List<T>();

            // Results are collected eagerly, scene by scene, in SceneManager's scene order.
            int numScenes = SceneManager.sceneCount;
            for (int i = 0; i < numScenes; ++i)
            {
                UnityEngine.SceneManagement.Scene scene = SceneManager.GetSceneAt(i);
                var found = FindAllGameObjectsOfTypeInScene<T>(scene);
                ret.AddRange(found);
            }

            return ret;
        }

        public static IEnumerable<Component> FindAllGameObjectsOfTypeInScene(Type type)
        {
            return SceneManager.GetActiveScene().GetRootGameObjects().SelectMany(root => root.GetComponentsInChildren(type, true));
        }

        public static Bounds BoundsFromPoints(IEnumerable<Vector3> points)
        {
            // An empty sequence gives a zero-size box at the origin; otherwise the box starts at
            // the first point and grows to enclose the rest.
            Bounds b = new Bounds(points.FirstOrDefault(), Vector3.zero);
            foreach (var point in points.Skip(1))
                b.Encapsulate(point);
            return b;
        }

        public static Bounds ComputeLocalBoundsFromMeshRenderers(Transform root, bool includeInactiveContent = true)
        {
            // The local functions run lazily: renderers are filtered, each mesh's local bounds
            // corners go to world space and then into root's local space, and the box is fitted
            // around all those points. With no usable mesh, the result is a zero-size box at
            // root's origin.
            return BoundsFromPoints(ComputeLocalPointsFromMeshRenderers());

            IEnumerable<MeshRenderer> EnumerateMeshRenderers()
            {
                foreach (var mr in root.GetComponentsInChildren<MeshRenderer>(includeInactiveContent))
                {
                    if (mr == null) continue;
                    yield return mr;
                }
            }

            IEnumerable<(Matrix4x4 worldMatrix, Mesh mesh)> EnumerateEnabledMeshes()
            {
                foreach (var mr in EnumerateMeshRenderers())
                {
                    // Disabled renderers are skipped even when inactive objects are included.
                    if (!mr.enabled) continue;

                    var mf = mr.GetComponent<MeshFilter>();
                    if (mf == null) continue;

                    var mesh = mf.sharedMesh;
                    if (mesh == null) continue;

                    yield return (mr.localToWorldMatrix, mesh);
                }
            }

            IEnumerable<Vector3> ComputeLocalPointsFromMeshRenderers()
            {
                var worldToRoot = root.worldToLocalMatrix;

                foreach (var (worldMatrix, mesh) in EnumerateEnabledMeshes())
                {
                    var corners = CornersFromBounds(mesh.bounds);
                    TransformCorners(worldMatrix, corners);
                    // Transforming all eight corners, not just min and max, keeps the box correct
                    // when the mesh is rotated relative to root.
                    TransformCorners(worldToRoot, corners);

                    foreach (var point in corners)
                        yield return point;
                }
            }
        }

        /// <summary>
        /// Returns all eight combinations of min and max per axis.
        /// </summary>
        static Vector3[] CornersFromBounds(Bounds b)
        {
            var min = b.min;
            var max = b.max;

            var bfl = min;
            var bfr = max;
            var btl = new Vector3(min.x, min.y, max.z);
            var btr = new Vector3(max.x, max.y, min.z);
            var fbl = new Vector3(min.x, max.y, min.z);
            var fbr = new Vector3(max.x, min.y, max.z);
            var ftl = new Vector3(max.x, min.y, min.z);
            var ftr = new Vector3(min.x, max.y, max.z);

            return new[] { bfl, bfr, btl, btr, fbl, fbr, ftl, ftr };
        }

        static void TransformCorners(Matrix4x4 t, Vector3[] corners)
        {
            for (int i = 0; i < corners.Length; ++i)
                corners[i] = t.MultiplyPoint3x4(corners[i]);
        }

        /// <summary>
        /// Search starting from the root objects and breadth-first search from there.
        /// </summary>
        public static IEnumerable<T> FindObjectsBreadthFirst<T>(bool includeDontDestroyOnLoad = false) where T : Component, IParentReference<T>
        {
            var objects = SceneManager.GetActiveScene().GetRootGameObjects();
            // The DontDestroyOnLoad roots are added only while the application is playing.
            if (includeDontDestroyOnLoad && Application.isPlaying)
                objects = objects.Concat(SceneExtensions.GetAllDontDestroyOnLoadObjects()).ToArray();
            
            return FindObjectsBreadthFirst<T>(objects);
        }

        /// <summary>
        /// Search starting from the given root object and breadth-first search from there.
        /// </summary>
        public static IEnumerable<T> FindObjectsBreadthFirst<T>(GameObject rootObject) where T : Component, IParentReference<T>
        {
            return FindObjectsBreadthFirst<T>(new[] { rootObject });
        }

        /// <summary>
        /// Search what's explicitly given and breadth-first search from there.
        /// This will ignore the the hierarchy formed in the scene and forms its own.
        /// </summary>
        public static IEnumerable<T> FindObjectsBreadthFirst<T>(GameObject[] rootObjects) where T : Component, IParentReference<T>
        {
            // The two queues advance together: each queued object is paired with the nearest T at
            // or above it, and that T becomes the Parent of any T on its children. Objects without
            // T pass their parent down, so in A(T) > B > C(T), C.Parent is A. Root components are
            // not assigned a Parent here, and a root without T hands null down. Results come out
            // in level order.
            List<T> objects = new List<T>();

            var queue = new Queue<GameObject>();
            var parents = new Queue<T>();
            foreach(var rootObject in rootObjects)
            {
                var root = rootObject.GetComponent<T>();
                // Uses Unity's object truth test; a missing component leaves root null, and that
                // null is still queued as the parent for the root's children.
                if (root)
                    objects.Add(root);

                queue.Enqueue(rootObject);
                parents.Enqueue(root);
            }

            while(queue.Count > 0)
            {
                var go = queue.Dequeue();
                var parent = parents.Dequeue();
                foreach(Transform child in go.transform)
                {
                    var comp = child.GetComponent<T>();
                    if (comp)
                    {
                        comp.Parent = parent;
                        objects.Add(comp);
                        parents.Enqueue(comp);
                    }
                    else
                    {
                        parents.Enqueue(parent);
                    }
                    queue.Enqueue(child.gameObject);
                }
            }
            
            return objects;
        }
    }
}
