/*
 * Drives the object's local position, rotation and scale from per-component curves sampled on a
 * time axis of their own. The playback factor is stretched by Length to pick the sample time, and
 * any component whose curve is null keeps its current value. Outside the window from StartTime −
 * PreLoop to StartTime + Duration + PostLoop nothing is changed.
 */
using System;
using Scope.Publishing;
using UnityEngine;

namespace Scope
{
    [Serializable]
    [WorkLinkPublishIncludeSuperClass]
    public class CurveAnimation : ScopeAnimation
    {
        [WorkLinkPublish]
        [SerializeField]
        private CurveVector position = new CurveVector();

        public CurveVector Position
        {
            get { return position; }
        }

        [WorkLinkPublish]
        [SerializeField]
        private CurveVector rotation = new CurveVector();

        public CurveVector Rotation
        {
            get { return rotation; }
            set { rotation = value; }
        }

        [WorkLinkPublish]
        [SerializeField]
        private CurveVector scale = new CurveVector();

        public CurveVector Scale
        {
            get { return scale; }
        }

        [WorkLinkPublish]
        [SerializeField]
        private float length = 1f;

        /// <summary>
        /// The span of the curves' own time axis that one full playback covers.
        /// </summary>
        public float Length
        {
            get { return length; }
            set { length = value; }
        }

        protected override void Init()
        {
            PlaybackCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f);
            // Clamping both ends holds the factor at 0 during pre-roll and at 1 during post-roll,
            // where Animate passes values below 0 or above 1.
            PlaybackCurve.preWrapMode = WrapMode.ClampForever;
            PlaybackCurve.postWrapMode = WrapMode.ClampForever;
            Name = "External Curve";
        }

        protected override void PerformAnimation(float factor, float time)
        {
            if (time >= (StartTime - PreLoop) && time <= (StartTime + Duration + PostLoop))
            {
                // With Length 4, a factor of 0.5 samples every curve at time 2.
                float t = factor * Length;
                // Works on the base class's gameObject field, not on the transform that Activate
                // caches.
                Vector3 localPosition = gameObject.transform.localPosition;
                gameObject.transform.localPosition = new Vector3(position.X != null ? position.X.Evaluate(t) : localPosition.x,
                    position.Y != null ? position.Y.Evaluate(t) : localPosition.y,
                    position.Z != null ? position.Z.Evaluate(t) : localPosition.z);
                Quaternion localRotation = gameObject.transform.localRotation;
                // Curve values become the raw x, y, z and w components with no normalization, so
                // the curves together decide whether the result is a unit quaternion.
                gameObject.transform.localRotation = new Quaternion(rotation.X != null ? rotation.X.Evaluate(t) : localRotation.x,
                    rotation.Y != null ? rotation.Y.Evaluate(t) : localRotation.y,
                    rotation.Z != null ? rotation.Z.Evaluate(t) : localRotation.z,
                    rotation.W != null ? rotation.W.Evaluate(t) : localRotation.w);
                Vector3 scale1 = gameObject.transform.localScale;
                gameObject.transform.localScale = new Vector3(scale.X != null ? scale.X.Evaluate(t) : scale1.x,
                    scale.Y != null ? scale.Y.Evaluate(t) : scale1.y,
                    scale.Z != null ? scale.Z.Evaluate(t) : scale1.z);
            }
        }

        public override int Priority
        {
            get
            {
                return 0;
            }
        }
    }
}
