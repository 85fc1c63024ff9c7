// Stand-in for the engine's Transform: the parent/child hierarchy with local and world position, rotation and scale.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Keeps a parent/child tree of transforms and derives world pose by composing each ancestor's
    /// local position, rotation and scale recursively. Local setters mark the whole subtree
    /// changed. Reparenting carries the scene handle along and dispatches activation changes.
    /// </summary>
    public enum Space { World = 0, Self = 1 }

    public partial class Transform : Component, IEnumerable
    {
        internal Vector3 localPos = Vector3.zero;
        Quaternion localRot = Quaternion.identity;
        Vector3 localScl = Vector3.one;
        Transform parentField;
        internal readonly List<Transform> children = new List<Transform>();

        protected Transform() { }

        // ---- local ----
        public virtual Vector3 localPosition { get => localPos; set { localPos = value; Changed(); } }
        public Quaternion localRotation { get => localRot; set { localRot = value; Changed(); } }
        public Vector3 localScale { get => localScl; set { localScl = value; Changed(); } }

        public bool hasChanged { get; set; } = true;

        /// <summary>Marks this transform and all below it as changed.</summary>
        protected void Changed()
        {
            hasChanged = true;
            foreach (var c in children) c.Changed();
        }

        // ---- world ----
        public Vector3 position
        {
            get => parentField == null ? localPosition : parentField.TransformPoint(localPosition);
            set => localPosition = parentField == null ? value : parentField.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => parentField == null ? localRotation : parentField.rotation * localRotation;
            set => localRotation = parentField == null ? value : Quaternion.Inverse(parentField.rotation) * value;
        }

        public Vector3 lossyScale => parentField == null ? localScale : Vector3.Scale(parentField.lossyScale, localScale);

        public Vector3 forward { get => rotation * Vector3.forward; set => rotation = Quaternion.LookRotation(value); }
        public Vector3 up { get => rotation * Vector3.up; set => rotation = Quaternion.FromToRotation(Vector3.up, value); }

        public Matrix4x4 localToWorldMatrix
        {
            get
            {
                var local = Matrix4x4.TRS(localPosition, localRotation, localScale);
                return parentField == null ? local : parentField.localToWorldMatrix * local;
            }
        }

        public Matrix4x4 worldToLocalMatrix => localToWorldMatrix.inverse;

        public Vector3 TransformPoint(Vector3 p)
        {
            var v = localPosition + localRotation * Vector3.Scale(localScale, p);
            return parentField == null ? v : parentField.TransformPoint(v);
        }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            var q = parentField == null ? p : parentField.InverseTransformPoint(p);
            return DivideScale(Quaternion.Inverse(localRotation) * (q - localPosition));
        }

        public Vector3 TransformDirection(Vector3 d) => rotation * d;

        public Vector3 TransformVector(Vector3 v)
        {
            var w = localRotation * Vector3.Scale(localScale, v);
            return parentField == null ? w : parentField.TransformVector(w);
        }

        Vector3 DivideScale(Vector3 v)
        {
            var s = localScale;
            return new Vector3(s.x == 0 ? 0 : v.x / s.x, s.y == 0 ? 0 : v.y / s.y, s.z == 0 ? 0 : v.z / s.z);
        }

        // ---- motion ----
        public void Translate(Vector3 translation, Space relativeTo) =>
            position += relativeTo == Space.Self ? TransformDirection(translation) : translation;

        public void Rotate(Vector3 axis, float angle, Space relativeTo = Space.Self) => Turn(Quaternion.AngleAxis(angle, axis), relativeTo);

        void Turn(Quaternion q, Space relativeTo)
        {
            if (relativeTo == Space.Self) localRotation = localRotation * q;
            else rotation = q * rotation;
        }

        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            var q = Quaternion.AngleAxis(angle, axis);
            position = point + q * (position - point);
            rotation = q * rotation;
        }

        public void LookAt(Transform target) => LookAt(target.position, Vector3.up);

        public void LookAt(Vector3 worldPosition, Vector3 worldUp)
        {
            var dir = worldPosition - position;
            if (dir != Vector3.zero) rotation = Quaternion.LookRotation(dir, worldUp);
        }

        // ---- hierarchy ----
        public Transform parent { get => parentField; set => SetParent(value, true); }
        public Transform root { get { var t = this; while (t.parentField != null) t = t.parentField; return t; } }
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public int GetSiblingIndex() => parentField == null ? RootSiblings().IndexOf(this) : parentField.children.IndexOf(this);

        List<Transform> RootSiblings() =>
            LoadedSnapshot().OfType<GameObject>().Where(g => g.transform.parentField == null).Select(g => g.transform).ToList();

        public void SetSiblingIndex(int index)
        {
            // A root transform keeps its place here, unlike Unity, which also reorders root
            // objects within the scene.
            if (parentField == null) return;
            var list = parentField.children;
            list.Remove(this);
            list.Insert(Mathf.Clamp(index, 0, list.Count), this);
        }

        public void SetAsFirstSibling() => SetSiblingIndex(0);

        public bool IsChildOf(Transform parent)
        {
            for (var t = this; t != null; t = t.parentField) if (t == parent) return true;
            return false;
        }

        public void SetParent(Transform parent) => SetParent(parent, true);

        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == parentField) return;
            if (p != null && p.IsChildOf(this)) { Debug.LogError("Cannot make a transform a child of itself or of its children."); return; }
            var before = gameObject.ActiveStates();
            Vector3 pos = position, scale = lossyScale;
            Quaternion rot = rotation;
            SetParentSilently(p);
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                var ps = p == null ? Vector3.one : p.lossyScale;
                localScale = new Vector3(ps.x == 0 ? 0 : scale.x / ps.x, ps.y == 0 ? 0 : scale.y / ps.y, ps.z == 0 ? 0 : scale.z / ps.z);
            }
            Changed();
            GameObject.DispatchActivation(before);
        }

        internal void SetParentSilently(Transform p)
        {
            if (parentField == null && p != null) gameObject.sceneHandle = p.root.gameObject.sceneHandle;
            else if (parentField != null && p == null) gameObject.sceneHandle = root.gameObject.sceneHandle;
            parentField?.children.Remove(this);
            parentField = p;
            p?.children.Add(this);
        }

        /// <summary>Hands this transform's place, pose and children over to its replacement (Transform turned RectTransform).</summary>
        internal void MoveTo(Transform other)
        {
            other.localRot = localRot;
            other.localScl = localScl;
            other.parentField = parentField;
            if (parentField != null) parentField.children[parentField.children.IndexOf(this)] = other;
            foreach (var c in children) { c.parentField = other; other.children.Add(c); }
            children.Clear();
            parentField = null;
            other.localPosition = localPos;
        }

        public Transform Find(string path)
        {
            var t = this;
            foreach (var part in path.Split('/'))
            {
                if (part.Length == 0) continue;
                t = t.children.FirstOrDefault(c => c.name == part);
                if (t == null) return null;
            }
            return t;
        }

        /// <summary>
        /// Enumerates a copy of the child list, so reparenting children inside a foreach skips none
        /// of them, unlike Unity, whose enumerator reads children by index as it goes.
        /// </summary>
        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
    }
}
