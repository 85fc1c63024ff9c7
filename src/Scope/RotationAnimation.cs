/*
 * Turns the object in local space by a fixed offset rotation followed by a fraction of a stored
 * delta rotation. The setters round each rotation's Euler angles through Util.Round and rebuild
 * the rotation from them.
 */
using Scope.Publishing;
using UnityEngine;

namespace Scope {
    [WorkLinkPublishIncludeSuperClass]
    public class RotationAnimation : ScopeAnimation {
        [WorkLinkPublish]
        [SerializeField]
        private Quaternion deltaRotation;
        public Quaternion DeltaRotation {
            get { return deltaRotation; }
            set { deltaRotation = Quaternion.Euler(Util.Round(value.eulerAngles)); }
        }

        [WorkLinkPublish]
        [SerializeField]
        private Quaternion offsetRotation = Quaternion.identity;
        public Quaternion OffsetRotation {
            get { return offsetRotation; }
            set { offsetRotation = Quaternion.Euler(Util.Round(value.eulerAngles)); }
        }

        protected override void PerformAnimation(float factor, float time)
        {
            // Quaternion.Lerp normalizes its result, so at factor 0.5 a 90-degree delta about Y
            // adds 45 degrees after the offset; both are multiplied on the right, so they turn
            // about local axes.
            transform.localRotation = transform.localRotation * offsetRotation * Quaternion.Lerp(Quaternion.identity, deltaRotation, factor);
        }

        protected override void Init()
        {
            Name = "Rotation";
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
