/*
 * Resizes a UI element by adding a fraction of a stored delta to its sizeDelta on each playback
 * step.
 */
using Scope.Publishing;
using UnityEngine;

namespace Scope
{
    [WorkLinkPublishIncludeSuperClass]
    public class SizeAnimation : ScopeAnimation
    {
        [WorkLinkPublish]
        [SerializeField]
        private Vector3 deltaSize;

        public Vector3 DeltaSize
        {
            get { return deltaSize; }
            set { deltaSize = Util.Round(value); }
        }

        protected override void PerformAnimation(float factor, float time)
        {
            // z is ignored; DeltaSize (100, 50, 0) at factor 0.2 adds (20, 10). It relies on the
            // rectTransform set by Activate.
            rectTransform.sizeDelta += new Vector2(deltaSize.x, deltaSize.y) * factor;
        }

        protected override void Init()
        {
            Name = "Resize";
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
