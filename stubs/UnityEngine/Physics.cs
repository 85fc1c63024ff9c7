// Stand-in for the engine's colliders: their shapes and world bounds (no physics simulation).
using System;

namespace UnityEngine
{
    public class Collider : Component
    {
        /// <summary>
        /// bounds never reads enabled, so a disabled collider still reports its box. Unity returns
        /// an empty box for a disabled collider or an inactive object.
        /// </summary>
        public bool enabled = true, isTrigger;
        protected virtual Bounds LocalShape => default;
        /// <summary>World-space box around the collider's shape, through the transform.</summary>
        public Bounds bounds => BoundsUtil.ToWorld(transform, LocalShape);
    }

    public class BoxCollider : Collider
    {
        public Vector3 center, size = Vector3.one;
        protected override Bounds LocalShape => new Bounds(center, size);
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        protected override Bounds LocalShape => new Bounds(center, Vector3.one * (radius * 2));
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f, height = 2f;
        /// <summary>Axis of the capsule: 0 = x, 1 = y, 2 = z.</summary>
        public int direction = 1;
        protected override Bounds LocalShape
        {
            get
            {
                var size = Vector3.one * (radius * 2);
                size[direction] = Math.Max(height, radius * 2);
                return new Bounds(center, size);
            }
        }
    }

    public class MeshCollider : Collider
    {
        public Mesh sharedMesh;
        public bool inflateMesh;
        public float skinWidth = 0.01f;
        protected override Bounds LocalShape => sharedMesh != null ? sharedMesh.bounds : default;
    }

    internal static class BoundsUtil
    {
        /// <summary>The axis-aligned world box around a local box's eight corners.</summary>
        internal static Bounds ToWorld(Transform t, Bounds local)
        {
            Vector3 min = local.min, max = local.max;
            var result = new Bounds(t.TransformPoint(min), Vector3.zero);
            for (int i = 1; i < 8; i++)
                result.Encapsulate(t.TransformPoint(new Vector3((i & 1) != 0 ? max.x : min.x, (i & 2) != 0 ? max.y : min.y, (i & 4) != 0 ? max.z : min.z)));
            return result;
        }
    }
}
