/*
 * Grows or shrinks the object's local scale by a fraction of a stored delta on each playback step.
 */
using Scope.Publishing;
using UnityEngine;

namespace Scope {
    [WorkLinkPublishIncludeSuperClass]
    public class ScaleAnimation : ScopeAnimation {
        [WorkLinkPublish]
        [SerializeField]
        private Vector3 deltaScale;
        public Vector3 DeltaScale {
            get { return deltaScale; }
            set { deltaScale = Util.Round(value); }
        }

        protected override void PerformAnimation(float factor, float time)
        {
            // Adds onto the current scale; DeltaScale (1, 1, 1) at factor 0.5 adds 0.5 to every
            // axis.
            transform.localScale += deltaScale * factor;
        }

        protected override void Init()
        {
            Name = "Scale";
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
