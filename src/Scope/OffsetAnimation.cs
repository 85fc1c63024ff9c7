/*
 * Moves a UI element's anchored position by a fraction of a stored offset on each playback step.
 */
using Scope.Publishing;
using UnityEngine;

namespace Scope
{
    [WorkLinkPublishIncludeSuperClass]
    public class OffsetAnimation : ScopeAnimation
    {
        [WorkLinkPublish]
        [SerializeField]
        private Vector3 deltaPosition;

        public Vector3 DeltaPosition
        {
            get { return deltaPosition; }
            set { deltaPosition = value; }
        }

        protected override void PerformAnimation(float factor, float time)
        {
            // The z component is ignored and the shift is added onto the current position;
            // DeltaPosition (10, 20, 5) at factor 0.5 adds (5, 10). rectTransform is set only when
            // Activate found a RectTransform.
            rectTransform.anchoredPosition += new Vector2(deltaPosition.x, deltaPosition.y) * factor;
        }

        protected override void Init()
        {
            Name = "Offset";
        }

        public override int Priority
        {
            get
            {
                return 1;
            }
        }
    }
}
