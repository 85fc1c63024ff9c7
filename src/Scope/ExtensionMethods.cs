using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Scope.UI;

namespace Scope
{
    public static class GameObjectExtensions
    {
        public static void SetActiveSafe(this GameObject gameObject, bool setActive)
        {
            // Calls SetActive only when the state would actually change.
            if (gameObject.activeSelf != setActive)
                gameObject.SetActive(setActive);
        }

        /// <summary>
        /// Returns the existing component if there is one, and adds a new component only when none
        /// is present.
        /// </summary>
        public static T FindOrCreateComponent<T>(this GameObject gameObject) where T : Component
        {
            var component = gameObject.GetComponent<T>();
            if (component == null)
                component = gameObject.AddComponent<T>();
            return component;
        }
    }

    public static class PathExtensions
    {
        /// <summary>
        /// Joins the paths left to right by recursion. For example, ("a", "..", "b") gives a/../b
        /// with the platform separator. An empty array throws at First().
        /// </summary>
        public static string Combine(params string[] paths)
        {
            // A single path doesn't need to be combined.
            if (paths.Count() == 1)
                return paths.First();

            // Combine the first path with the result of combining any others.  Recursive.
            return Path.Combine(paths.First(), Combine(paths.Skip(1).ToArray()));
        }

        /// <summary>
        /// Creates a relative path from one file or folder to another.
        /// Adapted from: http://stackoverflow.com/questions/275689/how-to-get-relative-path-from-absolute-path
        /// </summary>
        /// <param name="fromPath">Contains the directory that defines the start of the relative path.</param>
        /// <param name="toPath">Contains the path that defines the endpoint of the relative path.</param>
        /// <returns>The relative path from the start directory to the end path or <c>toPath</c> if it's not possible.</returns>
        /// <exception cref="System.ArgumentNullException"></exception> 
        /// <exception cref="System.ArgumentException"></exception> 
        public static string MakeRelativePath(string fromPath, string toPath)
        {
            if (string.IsNullOrEmpty(fromPath)) throw new ArgumentNullException("fromPath");
            if (string.IsNullOrEmpty(toPath))   throw new ArgumentNullException("toPath");

            bool isEndingSeparator = fromPath.Last() == Path.AltDirectorySeparatorChar || fromPath.Last() == Path.DirectorySeparatorChar;

            // Uri.MakeRelativeUri treats a path without a trailing separator as a file, which
            // would make the result relative to its parent. A separator is therefore added for
            // existing directories.
            if (Directory.Exists(fromPath) && !isEndingSeparator)
                fromPath += Path.DirectorySeparatorChar;

            Uri fromUri = new Uri(fromPath);
            // Only file URIs are accepted. A relative input makes the Uri constructor throw before
            // this check.
            if(!fromUri.Scheme.ToLowerInvariant().Equals("file"))
                throw new ArgumentException("fromUri is not a file path");

            Uri toUri = new Uri(toPath);
            if(!toUri.Scheme.ToLowerInvariant().Equals("file"))
                throw new ArgumentException("toUri is not a file path");

            Uri relativeUri = null;
            try
            {
                relativeUri = fromUri.MakeRelativeUri(toUri);
            }
            catch(UriFormatException)
            {
                return toPath;
            }

            // MakeRelativeUri escapes characters (for example, a space becomes %20); unescaping
            // restores them.
            string relativePath = Uri.UnescapeDataString(relativeUri.ToString());

            if (fromUri.Scheme.ToLowerInvariant().Equals("file"))
            {
                // URIs use forward slashes, so these are converted to the platform separator.
                relativePath = relativePath.Replace(Path.AltDirectorySeparatorChar, Path.DirectorySeparatorChar);
            }

            return relativePath;
        }
    }
    
    public static class TransformExtensions
    {
        public static void SetLayerRecursive(this Transform parent, string layerName)
        {
            int layer = LayerMask.NameToLayer(layerName);
            parent.gameObject.layer = layer;
            foreach (Transform child in parent)
            {
                // Visits the whole hierarchy, including inactive children.
                SetLayerRecursive(child, layer);
            }
        }

        public static void SetLayerRecursive(this Transform parent, int layer)
        {
            parent.gameObject.layer = layer;            
            foreach (Transform child in parent)
            {
                SetLayerRecursive(child, layer);
            }
        }
        
        /// <summary>
        /// Scales a transform around an arbitrary pivot, in local space
        /// </summary>
        /// <param name="transform">This transform</param>
        /// <param name="pivot">Pivot of the scale operation, in local space</param>
        /// <param name="newScale">The desired new scale. The value will be set exactly.</param>
        public static void ScaleAround(this Transform transform, Vector3 pivot, Vector3 newScale)
        {
            // The offset from the pivot is scaled per axis by the ratio of the new scale to the
            // old one. Example: with position 3, pivot 1 and scale going from 1 to 2, the result
            // is 1 + 2 × 2 = 5. A current scale of zero divides by zero.
            Vector3 a = transform.localPosition - pivot;
            float deltaX = newScale.x / transform.localScale.x;
            float deltaY = newScale.y / transform.localScale.y;
            float deltaZ = newScale.z / transform.localScale.z;
            Vector3 b = pivot + new Vector3(a.x * deltaX, a.y * deltaY, a.z * deltaZ);
            transform.localScale = newScale;
            transform.localPosition = b;
        }

        public static Bounds GetBounds(this Transform root)
        {
            // Determine if an object is an orthographic sprite which has been imported with:
            //   1. Wrap Mode = Clamp (which gives the object a flat border)
            //   2. Content Layout = mesh with __transparency (which tacks on transparent border)
            bool RendererIsPaperThin(Renderer renderer)
            {
                if (!(renderer is MeshRenderer)) return false;

                var meshFilter = renderer.GetComponent<MeshFilter>();
                if (meshFilter == null) return false;

                Bounds bounds = meshFilter.sharedMesh != null ? meshFilter.sharedMesh.bounds : new Bounds();
                // A mesh counts as flat when any axis is at most 0.00001.
                return bounds.size.x <= 0.00001f || bounds.size.y <= 0.00001f || bounds.size.z <= 0.00001f;
            }

            var normalRenderers = new List<Renderer>();
            var paperThinRenderers = new List<Renderer>();

            // Passing false excludes inactive objects.
            foreach (var renderer in root.GetComponentsInChildren<Renderer>(false))
            {
                if (renderer == null) continue;

                // Renderers under sprite caches, inset cameras or callouts are left out, so they
                // do not enlarge the bounds.
                if (renderer.enabled
                    && renderer.GetComponentInParent<SpriteSceneCache>() == null
                    && renderer.GetComponentInParent<InsetCameraController>() == null
                    && renderer.GetComponentInParent<BaseCalloutView>() == null)
                {
                    if (RendererIsPaperThin(renderer))
                        paperThinRenderers.Add(renderer);
                    else
                        normalRenderers.Add(renderer);
                }
            }

            // With no renderers, this returns zero-size bounds at the origin.
            if (paperThinRenderers.Count == 0 && normalRenderers.Count == 0)
                return new Bounds();

            // We got nothing but ortho renderers... use that!
            if (normalRenderers.Count == 0)
                normalRenderers = paperThinRenderers;

            // Starts from a real renderer's bounds, so the origin is not pulled into the result.
            Bounds bounds = normalRenderers[0].bounds;
            foreach (var renderer in normalRenderers)
            {
                bounds.Encapsulate(renderer.bounds);
            }

            return bounds;
        }
    }
}
