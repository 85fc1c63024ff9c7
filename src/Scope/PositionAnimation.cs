/*
 * Moves the object in local space by a fraction of a stored delta plus a fixed offset on each
 * playback step. Both vectors pass through Util.Round when set through their properties.
 */
using Scope.Publishing;
using UnityEngine;

namespace Scope {
    [WorkLinkPublishIncludeSuperClass]
    public class PositionAnimation : ScopeAnimation {
        [WorkLinkPublish]
        [SerializeField]
        private Vector3 deltaPosition;

        public Vector3 DeltaPosition {
            get { return deltaPosition;}
            set { deltaPosition = Util.Round(value); }
        }

        [WorkLinkPublish]
        [SerializeField]
        private Vector3 offsetPosition;

        public Vector3 OffsetPosition {
            get { return offsetPosition;}
            set { offsetPosition = Util.Round(value); }
        }

        protected override void PerformAnimation(float factor, float time)
        {
            // Adds onto the current local position; DeltaPosition (0, 2, 0) with no offset at
            // factor 0.5 shifts the object up by 1.
            transform.localPosition += deltaPosition * factor + offsetPosition;
        }

        protected override void Init()
        {
            Name = "Movement";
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
