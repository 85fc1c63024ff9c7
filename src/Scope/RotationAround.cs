/*
 * Orbits the object around a world-space point and axis by a fraction of a stored angle in
 * degrees, only while the timeline time lies inside the animation's window.
 */
using Scope.Publishing;
using UnityEngine;

namespace Scope {
    [WorkLinkPublishIncludeSuperClass]
    public class RotationAround : ScopeAnimation {

        [WorkLinkPublish]
        [SerializeField]
        private Vector3 centerPosition;
        public Vector3 CenterPosition {
            get { return centerPosition;}
            set { centerPosition = Util.Round(value); }
        }

        [WorkLinkPublish]
        [SerializeField]
        private Vector3 centerUp;
        public Vector3 CenterUp {
            get { return centerUp;}
            set { centerUp = Util.Round(value); }
        }

        [WorkLinkPublish]
        [SerializeField]
        private float deltaRotation;
        public float DeltaRotation {
            get { return deltaRotation;}
            set { deltaRotation = value; }
        }

        protected override void PerformAnimation(float factor, float time)
        {
            // The window runs from StartTime − PreLoop to StartTime + Duration + PostLoop, the
            // same bounds as Beginning and End.
            if (time >= (StartTime - PreLoop) && time <= (StartTime + Duration + PostLoop)) {
                // RotateAround adds to the current pose, so DeltaRotation 90 at factor 0.5 turns
                // the object a further 45 degrees around centerPosition on this call.
                transform.RotateAround(centerPosition, centerUp, deltaRotation * factor);
            }
        }

        protected override void Init()
        {
            Name = "Rotate Around";
        }

        public override int Priority {
            get {
                return 1;
            }
        }
    }
}
