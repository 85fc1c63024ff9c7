/*
 * Draws screen-space outlines around registered transforms. Each transform maps to its child
 * renderers, including inactive ones. Each renderer has an on/off flag and either a mesh filter or
 * a baked skinned mesh. Registered cameras get a ScreenspaceOutlineEffectRenderer whose
 * OnRenderImage calls RenderOutlineEffects. That method draws the enabled renderers in a flat
 * material into a temporary selection buffer, then blits the source to the destination through the
 * outline material. The camera components are enabled only while some renderer is toggled on, a
 * state recomputed after each toggle or unregister.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Rendering;

namespace Scope
{
    public class OutlineEffectService : IOutlineEffectService
    {
        readonly HashSet<Camera> registeredCameras = new HashSet<Camera>();
        readonly Dictionary<Renderer, bool> enabledOutlineEffects = new Dictionary<Renderer, bool>();
        readonly Dictionary<Renderer, MeshFilter> meshFilterLookup = new Dictionary<Renderer, MeshFilter>();
        /// <summary>
        /// Skinned meshes are baked once, at registration. Their outline follows that stored pose,
        /// not later animation. The service owns these meshes and destroys them when it unregisters
        /// or cleans up.
        /// </summary>
        readonly Dictionary<Renderer, Mesh> bakedSkinnedMeshLookup = new Dictionary<Renderer, Mesh>();
        readonly Dictionary<Transform, List<Renderer>> targetRenderers = new Dictionary<Transform, List<Renderer>>();
        readonly Material writeOutlineMaterial = new Material(Shader.Find("Scope/Unlit"));
        readonly Material applyOutlineMaterial = new Material(Shader.Find("Scope/OutlineEffect"));

        bool renderOutlines;

        public void RegisterOutline(Transform target)
        {
            // Passing true includes renderers on inactive children. Their activity is checked
            // again at draw time.
            var renderers = target.GetComponentsInChildren<Renderer>(true).ToList();

            foreach (var renderer in renderers) {
                RegisterRenderer(renderer);
            }

            // Registering a target again replaces its renderer list. Renderers that are already
            // known keep their flags because of the ContainsKey checks. State is not recomputed
            // here, since new renderers start disabled.
            targetRenderers[target] = renderers;
        }

        void RegisterRenderer(Renderer renderer)
        {
            if (renderer != null) {
                if (!enabledOutlineEffects.ContainsKey(renderer)) {
                    enabledOutlineEffects.Add(renderer, false);
                }

                var meshFilter = renderer.GetComponent<MeshFilter>();

                if (meshFilter != null && !meshFilterLookup.ContainsKey(renderer)) {
                    meshFilterLookup.Add(renderer, meshFilter);
                }

                if (renderer is SkinnedMeshRenderer skinnedMeshRenderer
                    && !bakedSkinnedMeshLookup.ContainsKey(renderer)) {
                    var skinnedMesh = new Mesh();
                    skinnedMeshRenderer.BakeMesh(skinnedMesh, true);

                    bakedSkinnedMeshLookup.Add(renderer, skinnedMesh);
                }
            }
        }

        public void UnregisterOutline(Transform target)
        {
            if (targetRenderers.TryGetValue(target, out var renderers)) {
                foreach (var renderer in renderers) {
                    UnregisterRenderer(renderer);
                }

                // Recomputing here switches the camera components off once the last enabled
                // renderer is gone.
                UpdateEffectRendererStates();
            }
        }

        void UnregisterRenderer(Renderer renderer)
        {
            if (renderer != null) {
                if (enabledOutlineEffects.ContainsKey(renderer)) {
                    enabledOutlineEffects.Remove(renderer);
                }

                if (meshFilterLookup.ContainsKey(renderer)) {
                    meshFilterLookup.Remove(renderer);
                }

                if (bakedSkinnedMeshLookup.TryGetValue(renderer, out var mesh)) {
                    bakedSkinnedMeshLookup.Remove(renderer);
                    Object.Destroy(mesh);
                }
            }
        }

        public void ToggleOutline(Transform target, bool newEnabledState)
        {
            if (targetRenderers.TryGetValue(target, out var renderers)) {
                foreach (var renderer in renderers) {
                    ToggleOutline(renderer, newEnabledState);
                }

                UpdateEffectRendererStates();
            }
        }

        void ToggleOutline(Renderer renderer, bool newEnabledState)
        {
            if (enabledOutlineEffects.TryGetValue(renderer, out var enabled)) {
                if (enabled != newEnabledState) {
                    enabledOutlineEffects[renderer] = newEnabledState;
                }
            }
        }

        void UpdateEffectRendererStates()
        {
            // Outlines render if at least one renderer is toggled on. The result also sets the
            // initial state of components added by RegisterCamera later.
            renderOutlines = enabledOutlineEffects.Any(x => x.Value);

            foreach (var cam in registeredCameras) {
                var effectRenderer = cam.GetComponent<ScreenspaceOutlineEffectRenderer>();

                if (effectRenderer != null && effectRenderer.enabled != renderOutlines) {
                    effectRenderer.enabled = renderOutlines;
                }
            }
        }

        public void RenderOutlineEffects(RenderTexture source, RenderTexture destination)
        {
            // A new command buffer is built, executed immediately and disposed on every call. No
            // state is carried between frames.
            var buf = new CommandBuffer();
            var selectionBufferId = Shader.PropertyToID("_SelectionBuffer");

            // The selection buffer matches the source's size and format, and is cleared to
            // transparent with depth on every frame. Because it is a named temporary target, the
            // apply material can sample it as _SelectionBuffer during the blit.
            buf.GetTemporaryRT(selectionBufferId, source.descriptor);
            buf.SetRenderTarget(selectionBufferId);
            buf.ClearRenderTarget(true, true, Color.clear);

            foreach (var kvp in enabledOutlineEffects) {
                var renderer = kvp.Key;
                var isEnabled = kvp.Value;

                // Renderers that are switched off or inactive in the hierarchy are skipped even
                // when their flag is on.
                if (isEnabled && renderer.enabled && renderer.gameObject.activeInHierarchy) {
                    // A mesh filter takes precedence. A renderer with neither a mesh filter nor a
                    // baked mesh is not drawn.
                    if (meshFilterLookup.TryGetValue(renderer, out var meshFilter)) {
                        buf.DrawMesh(meshFilter.sharedMesh, renderer.transform.localToWorldMatrix, writeOutlineMaterial);
                    } else if (bakedSkinnedMeshLookup.TryGetValue(renderer, out var bakedSkinnedMesh)) {
                        buf.DrawMesh(bakedSkinnedMesh, renderer.transform.localToWorldMatrix, writeOutlineMaterial);
                    }
                }
            }

            // The blit comes after all selection draws, and the temporary target is released only
            // after the blit has used it.
            buf.Blit(source, destination, applyOutlineMaterial);
            buf.ReleaseTemporaryRT(selectionBufferId);

            Graphics.ExecuteCommandBuffer(buf);
            buf.Dispose();
        }

        public void RegisterCamera(Camera camera)
        {
            if (camera != null && !registeredCameras.Contains(camera)) {
                // The component starts enabled only if outlines are already on. The service
                // reference is set before the camera's next render calls into it.
                var outlineEffectRenderer = camera.gameObject.AddComponent<ScreenspaceOutlineEffectRenderer>();
                outlineEffectRenderer.enabled = renderOutlines;
                outlineEffectRenderer.outlineEffectService = this;

                registeredCameras.Add(camera);
            }
        }

        public void UnregisterCamera(Camera camera)
        {
            if (camera != null && registeredCameras.Contains(camera)) {
                var outlineEffectRenderer = camera.gameObject.GetComponent<ScreenspaceOutlineEffectRenderer>();

                if (outlineEffectRenderer != null) {
                    Object.Destroy(outlineEffectRenderer);
                }

                registeredCameras.Remove(camera);
            }
        }

        /// <summary>
        /// CleanUp destroys both materials, so this instance must not render outlines after it has
        /// been called.
        /// </summary>
        public void CleanUp()
        {
            foreach (var cam in registeredCameras) {
                var outlineEffectRenderer = cam.gameObject.GetComponent<ScreenspaceOutlineEffectRenderer>();

                if (outlineEffectRenderer != null) {
                    Object.Destroy(outlineEffectRenderer);
                }
            }

            foreach (var mesh in bakedSkinnedMeshLookup.Values) {
                Object.Destroy(mesh);
            }

            bakedSkinnedMeshLookup.Clear();

            registeredCameras.Clear();

            Object.Destroy(writeOutlineMaterial);
            Object.Destroy(applyOutlineMaterial);

            enabledOutlineEffects.Clear();
            meshFilterLookup.Clear();

            renderOutlines = false;
        }

        public void ConfigureOutlineColor(Color outlineColor)
        {
            // The color is stored on the shared apply material and takes effect on the next blit.
            applyOutlineMaterial.SetColor("_OutlineColor", outlineColor);
        }
    }

    /// <summary>
    /// Connects a camera's image-effect callback to the service. outlineEffectService must be
    /// assigned before the camera first renders with this component enabled.
    /// </summary>
    public class ScreenspaceOutlineEffectRenderer : MonoBehaviour
    {
        public IOutlineEffectService outlineEffectService;

        void OnRenderImage(RenderTexture source, RenderTexture destination)
        {
            outlineEffectService.RenderOutlineEffects(source, destination);
        }
    }
}
