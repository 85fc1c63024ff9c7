// Stand-in for the engine's RectTransform: a transform placed by anchors, pivot and size inside its parent's rectangle.
namespace UnityEngine
{
    public partial class RectTransform : Transform
    {
        Vector2 anchorMinField = new Vector2(0.5f, 0.5f), anchorMaxField = new Vector2(0.5f, 0.5f);
        Vector2 anchoredPositionField = Vector2.zero, sizeDeltaField = new Vector2(100f, 100f), pivotField = new Vector2(0.5f, 0.5f);

        public RectTransform() { }

        public Vector2 anchorMin { get => anchorMinField; set { anchorMinField = value; Changed(); } }
        public Vector2 anchorMax { get => anchorMaxField; set { anchorMaxField = value; Changed(); } }
        public Vector2 anchoredPosition { get => anchoredPositionField; set { anchoredPositionField = value; Changed(); } }
        public Vector2 sizeDelta { get => sizeDeltaField; set { sizeDeltaField = value; Changed(); } }
        public Vector2 pivot { get => pivotField; set { pivotField = value; Changed(); } }

        /// <summary>The parent's rectangle in its own local space (empty at the origin when the parent is no RectTransform).</summary>
        Rect ParentRect => parent is RectTransform p ? p.rect : new Rect(0, 0, 0, 0);

        /// <summary>Where the pivot sits in the parent's space when anchoredPosition is zero.</summary>
        Vector2 AnchorReference
        {
            get
            {
                var pr = ParentRect;
                float ax = anchorMinField.x + (anchorMaxField.x - anchorMinField.x) * pivotField.x;
                float ay = anchorMinField.y + (anchorMaxField.y - anchorMinField.y) * pivotField.y;
                return new Vector2(pr.x + pr.width * ax, pr.y + pr.height * ay);
            }
        }

        public override Vector3 localPosition
        {
            get { var r = AnchorReference; return new Vector3(r.x + anchoredPositionField.x, r.y + anchoredPositionField.y, localPos.z); }
            set
            {
                var r = AnchorReference;
                anchoredPositionField = new Vector2(value.x - r.x, value.y - r.y);
                localPos = new Vector3(0, 0, value.z);
                Changed();
            }
        }

        public Rect rect
        {
            get
            {
                var pr = ParentRect;
                float w = pr.width * (anchorMaxField.x - anchorMinField.x) + sizeDeltaField.x;
                float h = pr.height * (anchorMaxField.y - anchorMinField.y) + sizeDeltaField.y;
                return new Rect(-pivotField.x * w, -pivotField.y * h, w, h);
            }
        }

        public Vector2 offsetMin
        {
            get => anchoredPositionField - Vector2.Scale(sizeDeltaField, pivotField);
            set
            {
                var d = value - offsetMin;
                sizeDeltaField -= d;
                anchoredPosition = anchoredPositionField + Vector2.Scale(d, Vector2.one - pivotField);
            }
        }

        public Vector2 offsetMax
        {
            get => anchoredPositionField + Vector2.Scale(sizeDeltaField, Vector2.one - pivotField);
            set
            {
                var d = value - offsetMax;
                sizeDeltaField += d;
                anchoredPosition = anchoredPositionField + Vector2.Scale(d, pivotField);
            }
        }
    }
}
