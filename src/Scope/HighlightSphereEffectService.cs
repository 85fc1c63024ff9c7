/*
 * Draws a camera-facing sphere highlight for each registered and enabled object. Every camera
 * render adds one command buffer per visible highlight and removes it after rendering. Each
 * highlight is keyed by a caller-supplied object. A per-tick callback animates the highlights that
 * are enabled and marked to animate themselves, writing color and size into each highlight's
 * material property block on a fixed 1.5-second cycle. CleanUp detaches the camera events and the
 * tick callback.
 */
using System;
using System.Collections.Generic;
using Scope.Core;
using UnityEngine;
using UnityEngine.Rendering;

namespace Scope
{
    public class HighlightSphereEffectService : IHighlightSphereEffectService
    {
        const string HighlightSphereResourcePath = "WorklinkHighlightSphere";
        readonly Mesh mesh;
        readonly Material material;
        readonly ITickProvider tickProvider;
        readonly ITimeProvider timeProvider;
        readonly ContentTransformProvider contentTransformProvider;
        /// <summary>
        /// The two dictionaries are kept in step. Register adds to both and Unregister removes from
        /// both, so each highlight in one is reachable through the other.
        /// </summary>
        readonly Dictionary<Highlight, bool> enabledHighlightEffects = new Dictionary<Highlight, bool>();
        readonly Dictionary<object, Highlight> highlightLookup = new Dictionary<object, Highlight>();

        public HighlightSphereEffectService(ITickProvider tickProvider, ITimeProvider timeProvider,
                                                ContentTransformProvider contentTransformProvider)
        {
            this.tickProvider = tickProvider ?? throw new ArgumentNullException(nameof(tickProvider));
            this.timeProvider = timeProvider ?? throw new ArgumentNullException(nameof(timeProvider));
            this.contentTransformProvider = contentTransformProvider
                ?? throw new ArgumentNullException(nameof(contentTransformProvider));

            // Resources.Load returns null when no prefab exists at the path, so construction fails
            // early instead of at the first render.
            var prefab = Resources.Load<GameObject>(HighlightSphereResourcePath);

            if (prefab == null) {
                throw new InvalidOperationException(
                    $"Failed to load prefab at path {HighlightSphereResourcePath}");
            }

            // All highlights draw this one shared mesh and material. Per-highlight color and size
            // come only from each highlight's MaterialBlock.
            mesh = prefab.GetComponent<MeshFilter>().sharedMesh;
            material = prefab.GetComponent<MeshRenderer>().sharedMaterial;

            // These static camera events fire for every camera that renders, not just one.
            Camera.onPreRender += OnPreRender;
            Camera.onPostRender += OnPostRender;

            tickProvider.RegisterForTick(RenderHighlightEffects);
        }

        public void OnPreRender(Camera camera)
        {
            foreach (var kvp in enabledHighlightEffects) {
                var highlight = kvp.Key;
                var isEnabled = kvp.Value;
                var highlightGo = highlight.GetGameObject();

                // A highlight is skipped unless it is enabled, its object exists and is active,
                // and the object's layer is in the camera's culling mask. For example, layer 8
                // needs bit 256 set in the mask.
                if (!isEnabled
                    || highlightGo == null
                    || !highlightGo.activeInHierarchy
                    || (1 << highlightGo.layer & camera.cullingMask) == 0) {
                    continue;
                }

                var pos = GetHighlightPosition(highlight);

                // A new buffer is built for each render and stored on the highlight, so
                // OnPostRender can remove that exact buffer.
                highlight.Buffer = new CommandBuffer();
                // Using the camera's rotation turns the sphere mesh to face the camera, scaled
                // uniformly by highlight.Scale.
                highlight.Buffer.DrawMesh(mesh, Matrix4x4.TRS(pos, camera.transform.rotation, Vector3.one * highlight.Scale),
                                          material,
                                          0, -1, highlight.MaterialBlock);

                camera.AddCommandBuffer(CameraEvent.AfterForwardAlpha, highlight.Buffer);
            }
        }

        public void OnPostRender(Camera camera)
        {
            foreach (var kvp in enabledHighlightEffects) {
                var highlight = kvp.Key;
                var isEnabled = kvp.Value;
                var highlightGo = highlight.GetGameObject();

                // This uses the same filter as OnPreRender, so it removes only the buffers that
                // were added for this camera. It relies on the state not changing between the two
                // events.
                if (!isEnabled
                    || highlightGo == null
                    || !highlightGo.activeInHierarchy
                    || (1 << highlightGo.layer & camera.cullingMask) == 0) {
                    continue;
                }

                camera.RemoveCommandBuffer(CameraEvent.AfterForwardAlpha, highlight.Buffer);
            }
        }

        public void RegisterHighlight(object obj, Highlight highlight)
        {
            // A pair is added only when neither the highlight nor the key is already registered.
            // New highlights start disabled.
            if (highlight != null) {
                if (!enabledHighlightEffects.ContainsKey(highlight)
                    && !highlightLookup.ContainsKey(obj)) {
                    highlightLookup.Add(obj, highlight);
                    enabledHighlightEffects.Add(highlight, false);
                }
            }
        }

        public void UnregisterHighlight(object obj)
        {
            if (obj != null && highlightLookup.TryGetValue(obj, out var highlight)) {
                if (enabledHighlightEffects.ContainsKey(highlight)) {
                    highlightLookup.Remove(obj);
                    enabledHighlightEffects.Remove(highlight);
                }
            }
        }

        /// <summary>
        /// Unknown keys are ignored, so a highlight must be registered before it can be toggled.
        /// </summary>
        public void ToggleHighlight(object obj, bool newEnabledState)
        {
            if (highlightLookup.TryGetValue(obj, out var highlight)
                && enabledHighlightEffects.TryGetValue(highlight, out var enabledHighlight)) {
                if (enabledHighlight != newEnabledState) {
                    enabledHighlightEffects[highlight] = newEnabledState;
                }
            }
        }

        void RenderHighlightEffects(float f)
        {
            foreach (var kvp in highlightLookup) {
                if (enabledHighlightEffects[kvp.Value] && kvp.Value.AutomaticallyAnimate) {
                    var runSeconds = 1f;
                    var cooldownSeconds = .5f;
                    var cycleTime = runSeconds + cooldownSeconds;
                    // The cycle lasts 1.5 seconds: 1 second of animation, then 0.5 seconds at
                    // factor 0. For example, a run time of 3.7 leaves a remainder of 0.7, giving
                    // factor 0.7. A run time of 4.2 leaves 1.2, which is past the run time, so the
                    // factor is 0.
                    var remainder = timeProvider.RunTimeSeconds % cycleTime;

                    if (remainder > runSeconds) {
                        RenderHighlightEffect(kvp.Key, 0);
                    } else {
                        RenderHighlightEffect(kvp.Key, remainder / runSeconds);
                    }
                }
            }
        }

        public void RenderHighlightEffect(object key, float factor)
        {
            if (highlightLookup.TryGetValue(key, out var highlight)) {
                var color = highlight.Color;
                var startColor = new Color(color.r, color.g, color.b, 1);
                var endColor = new Color(color.r, color.g, color.b, 0);

                // The lerp parameter is factor squared, so alpha equals 1 minus factor squared. At
                // factor 0.5 the alpha is 0.75, and it fades faster near the end of the run. _Size
                // grows linearly with the factor.
                highlight.MaterialBlock.SetColor("_Color", Color.Lerp(startColor, endColor, factor * factor));
                highlight.MaterialBlock.SetFloat("_Size", factor);
            }
        }

        public void CleanUp()
        {
            Camera.onPreRender -= OnPreRender;
            Camera.onPostRender -= OnPostRender;

            enabledHighlightEffects.Clear();
            highlightLookup.Clear();

            tickProvider.UnregisterTick(RenderHighlightEffects);
        }

        Vector3 GetHighlightPosition(Highlight highlight)
        {
            var go = highlight.GetGameObject();
            // contentTransformProvider is invoked to get the current transform. When it returns
            // one, the offset is read as a direction in that transform's space. Otherwise the
            // offset is read in world space.
            var transform = contentTransformProvider();

            if (transform == null) {
                return go.transform.position + highlight.Offset;
            }

            return go.transform.position + transform.TransformDirection(highlight.Offset);
        }
    }
}
