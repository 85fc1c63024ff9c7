/*
 * Spins the object about a local axis by a number of full turns scaled by the playback factor. The
 * axis passes through Util.Round when set, and Init defaults to one revolution.
 */
using Scope.Publishing;
using UnityEngine;

namespace Scope
{
    [WorkLinkPublishIncludeSuperClass]
    public class SpinAnimation : ScopeAnimation
    {
        [WorkLinkPublish]
        [SerializeField]
        private Vector3 axis;

        public Vector3 Axis {
            get { return axis; }
            set { 
                axis = Util.Round(value);
            }
        }

        [WorkLinkPublish]
        [SerializeField]
        private float revolutions;

        public float Revolutions {
            get { return revolutions; }
            set { revolutions = value; }
        }
        
        protected override void Init()
        {
            Revolutions = 1;
            Name = "Spin";
        }

        protected override void PerformAnimation(float factor, float time)
        {
            // Multiplied onto the current local rotation; Revolutions 2 at factor 0.25 adds 180
            // degrees about Axis.
            transform.localRotation =  transform.localRotation * Quaternion.AngleAxis(factor * Revolutions * 360f, Axis);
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
