/*
 * Pins the channel's object to another object's transform, copying world position and rotation
 * and, when enabled, local scale. The factor and time passed in are not used; only the lock flags
 * decide what is copied.
 */
using Scope.Publishing;
using UnityEngine;

namespace Scope
{
    [WorkLinkPublishIncludeSuperClass]
    public class ConstraintAnimation : ScopeAnimation
    {
    
        [WorkLinkPublish]
        [SerializeField]
        public bool lockPosition = true;

        [WorkLinkPublish]
        [SerializeField]
        public bool lockRotation = true;

        [WorkLinkPublish]
        [SerializeField]
        public bool lockScale = false;

        [WorkLinkPublish]
        [SerializeField]
        private GameObject constraint;

        protected override void PerformAnimation(float factor, float time)
        {
            // Unity's null check also catches a constraint object that has been destroyed, leaving
            // the channel untouched.
            if (!constraint)
            {
                return;
            }
            if (lockPosition)
            {
                channel.gameObject.transform.position = constraint.transform.position;
            }
            if (lockRotation)
            {
                channel.gameObject.transform.rotation = constraint.transform.rotation;
            }
            if (lockScale)
            {
                // Local scale is copied as is, so under differently scaled parents the world sizes
                // differ.
                channel.gameObject.transform.localScale = constraint.transform.localScale;
            }
        }

        protected override void Init()
        {
            Name = "Constraint";
            // A flat curve at 1, clamped at both ends, gives a factor of 1 at every time.
            PlaybackCurve = AnimationCurve.Linear(0f, 1f, 1f, 1f);
            PlaybackCurve.preWrapMode = WrapMode.ClampForever;
            PlaybackCurve.postWrapMode = WrapMode.ClampForever;
        }

        public override int Priority
        {
            get
            {
                // Returns 0, below the 1 used by the transform animations and the base value of
                // 128.
                return 0;
            }
        }

        public void SetConstraint(GameObject constrainer)
        {
            constraint = constrainer;
        }
    }
}
