/*
 * Copies mesh and sprite rendering components from one GameObject to another through a fixed table
 * that maps each component type to a copier. CopyComponents looks up each requested type, skips
 * types without a copier and combines their results with OR. Each copier returns false when the
 * source lacks its component; otherwise it finds or creates the target component and assigns the
 * source's shared assets by reference.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Scope {
    public static class ComponentCopier {
        /// <summary>
        /// Lookup is by exact type, so a request for a base type such as Renderer finds no copier.
        /// </summary>
        private static readonly Dictionary<Type, IComponentCopier> copiers = new Dictionary<Type, IComponentCopier> {
            { typeof(MeshFilter), new MeshFilterCopier() },
            { typeof(MeshRenderer), new MeshRendererCopier() },
            { typeof(SkinnedMeshRenderer), new SkinnedMeshRendererCopier() },
            { typeof(SpriteRenderer), new SpriteRendererCopier() },
        };

        // Returns true if it found at least one component to copy
        public static bool CopyComponents(GameObject copyFrom, GameObject copyTo, Type[] typesToCopy) {
            var found = false;

            foreach (var type in typesToCopy) {
                if (copiers.TryGetValue(type, out var copier)) {
                    // Because |= does not short-circuit, every listed type is still copied after
                    // one succeeds. For [MeshFilter, Light], Light is skipped and the result
                    // depends only on MeshFilter. A duplicated type is copied twice.
                    found |= copier.Copy(copyFrom, copyTo);
                }
            }

            return found;
        }
    }

    public class MeshFilterCopier : IComponentCopier {
        public bool Copy(GameObject copyFrom, GameObject copyTo) {
            var from = copyFrom.GetComponent<MeshFilter>();
            if (from == null) {
                return false;
            }

            var to = copyTo.FindOrCreateComponent<MeshFilter>();
            // Both filters then share one mesh asset, so edits to that mesh show on both objects.
            to.sharedMesh = from.sharedMesh;
            return true;
        }
    }

    public class MeshRendererCopier : IComponentCopier {
        public bool Copy(GameObject copyFrom, GameObject copyTo) {
            var from = copyFrom.GetComponent<MeshRenderer>();
            if (from == null) {
                return false;
            }

            var to = copyTo.FindOrCreateComponent<MeshRenderer>();
            // Assigning sharedMaterials does not instantiate per-renderer material copies.
            to.sharedMaterials = from.sharedMaterials;
            return true;
        }
    }

    public class SkinnedMeshRendererCopier : IComponentCopier {
        public bool Copy(GameObject copyFrom, GameObject copyTo) {
            var from = copyFrom.GetComponent<SkinnedMeshRenderer>();
            if (from == null) {
                return false;
            }

            var to = copyTo.FindOrCreateComponent<SkinnedMeshRenderer>();
            to.sharedMaterials = from.sharedMaterials;
            to.sharedMesh = from.sharedMesh;
            to.rootBone = from.rootBone;
            // The bones array holds the source hierarchy's transforms, so the copy deforms with
            // the source's skeleton.
            to.bones = from.bones;
            to.localBounds = from.localBounds;
            to.updateWhenOffscreen = from.updateWhenOffscreen;
            to.skinnedMotionVectors = from.skinnedMotionVectors;
            to.quality = from.quality;
            return true;
        }
    }

    public class SpriteRendererCopier : IComponentCopier {
        public bool Copy(GameObject copyFrom, GameObject copyTo) {
            var from = copyFrom.GetComponent<SpriteRenderer>();
            if (from == null) {
                return false;
            }

            var to = copyTo.FindOrCreateComponent<SpriteRenderer>();
            to.sharedMaterials = from.sharedMaterials;
            to.sprite = from.sprite;
            to.flipX = from.flipX;
            to.flipY = from.flipY;
            to.drawMode = from.drawMode;
            return true;
        }
    }
}
