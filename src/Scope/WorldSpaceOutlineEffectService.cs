using System.Collections.Generic;
using System.Linq;
using Scope.Core;
using UnityEngine;

namespace Scope {
    /// <summary>
    /// Outline effect with support for disabling/enabling the outline based on a boolean.
    /// </summary>
    public class WorldspaceOutlineEffectService : IOutlineEffectService {
        // Only supports dynamic targets for now (no easy support for multiple meshrenderers right now)
        private Dictionary<Transform, Transform> targetLookup = new Dictionary<Transform, Transform>();

        /// <summary>
        /// The shader is looked up when the service is constructed; it must be included in the
        /// build or Shader.Find returns null.
        /// </summary>
        private readonly Material outlineMaterial = new Material(Shader.Find("Outlined/silhouetteScreenSpace"));

        public WorldspaceOutlineEffectService() {
            outlineMaterial.SetFloat("_OutlineThickness", 3);
            outlineMaterial.SetFloat("_Alpha", 1);
        }

        /// <summary>
        /// Re-registering rebuilds the outline, so the mesh reflects the target's current children.
        /// </summary>
        public void RegisterOutline(Transform target) {
            if (targetLookup.ContainsKey(target)) {
                UnregisterOutline(target);
            }

            targetLookup[target] = CreateOutline(target);
        }

        public void UnregisterOutline(Transform target) {
            if (targetLookup.TryGetValue(target, out var outlineTransform)) {
                // Destroy is deferred to the end of the frame, but the entry is removed at once.
                outlineTransform.gameObject.SetActive(false);
                Object.Destroy(outlineTransform.gameObject);
                targetLookup.Remove(target);
            }
        }

        /// <summary>
        /// Bakes all meshes under the target into one world-space mesh drawn with the shared
        /// outline material.
        /// </summary>
        Transform CreateOutline(Transform target) {
            // 1 create gameObject
            var outlineGO = new GameObject();
            outlineGO.name = target.name + "_OUTLINE";
            var outlineTR = outlineGO.transform;

            // 2 Add required components
            var filter = outlineGO.gameObject.AddComponent<MeshFilter>();
            var renderer = outlineGO.gameObject.AddComponent<MeshRenderer>();

            // 3 Get mesh filter reference from PARENT-target
            var targetFilters = target.GetComponentsInChildren<MeshFilter>()
                .Where(x => x != filter)
                .ToArray();

            // 4 Copy submeshes from parent to outline GO
            var combinedMeshInstruction = new CombineInstance[targetFilters.Length];

            for (var i = 0; i < targetFilters.Length; i++) {
                combinedMeshInstruction[i].mesh = targetFilters[i].sharedMesh;
                // World matrices bake world positions into the mesh; the outline GameObject is
                // created at the origin so vertices line up.
                combinedMeshInstruction[i].transform = targetFilters[i].transform.localToWorldMatrix;
            }

            // 32-bit indices so combined meshes over 65535 vertices don't overflow.
            filter.mesh = new Mesh {
                indexFormat = UnityEngine.Rendering.IndexFormat.UInt32
            };

            // Major bug fix, outline MUST be a child of the target or performance is affected
            // Before this fix, GC alloc 700 bytes, after it is 0 bytes for Unity messages such
            // as Update() and LateUpdate()
            outlineTR.SetParent(target);

            // Combining an empty array yields an empty mesh; a target without meshes gets an
            // invisible outline.
            filter.mesh.CombineMeshes(combinedMeshInstruction);

            // 5 Outline disable by default
            outlineGO.gameObject.SetActive(false);

            // 6 Set material
            renderer.material = outlineMaterial;

            return outlineTR;
        }

        public void ToggleOutline(Transform target, bool newEnabledState) {
            if (targetLookup.TryGetValue(target, out var outlineTransform)) {
                outlineTransform.gameObject.SetActive(newEnabledState);
            }
        }

        public void RenderOutlineEffects(RenderTexture source, RenderTexture destination) {
        }

        public void RegisterCamera(Camera a) {
        }

        public void UnregisterCamera(Camera a) {
        }

        public void CleanUp() {
            // Entries may point to objects already destroyed along with their target, hence the
            // null check.
            foreach (var lookup in targetLookup.Values) {
                if (lookup != null) {
                    Object.Destroy(lookup.gameObject);
                }
            }

            targetLookup.Clear();
        }

        public void ConfigureOutlineColor(Color outlineColor) {
            // The material is shared, so the colour changes on every registered outline at once.
            outlineMaterial.color = outlineColor;
        }
    }
}
