/*
 * Holds up to four AnimationCurve components, and pairs each with a has-flag that decides whether
 * its public property returns the curve or null. Setting a property to null clears its flag. The
 * getters return null whenever the flag is false, even though the backing field keeps an empty
 * curve. Around publishing serialization, BeforeWorkLinkSerialize nulls every unflagged curve so
 * that only set components carry data, and AfterWorkLinkSerialize puts fresh empty curves back, so
 * the two are meant to run as a pair.
 */
using UnityEngine;

namespace Scope
{
    [System.Serializable]
    public class CurveVector : Publishing.IWorkLinkPublishBehaviour<ScopeFlow>
    {

        /// <summary>
        /// Each flag is serialized next to its curve and is changed only by the matching property
        /// setter.
        /// </summary>
        [Publishing.WorkLinkPublish][SerializeField] bool hasX;
        [Publishing.WorkLinkPublish][SerializeField] bool hasY;
        [Publishing.WorkLinkPublish][SerializeField] bool hasZ;
        [Publishing.WorkLinkPublish][SerializeField] bool hasW;

        void Publishing.IWorkLinkPublishBehaviour<ScopeFlow>.BeforeWorkLinkSerialize(ScopeFlow scopeFlowContext)
        {
            // Unflagged curves are nulled here, so between this call and AfterWorkLinkSerialize
            // their fields hold null rather than empty curves.
            if (!this.hasX)
            {
                this.x = null;
            }

            if (!this.hasY)
            {
                this.y = null;
            }

            if (!this.hasZ)
            {
                this.z = null;
            }

            if (!this.hasW)
            {
                this.w = null;
            }
        }

        void Publishing.IWorkLinkPublishBehaviour<ScopeFlow>.AfterWorkLinkSerialize()
        {
            // Only unflagged fields are rebuilt, which also replaces a curve that a setter set to
            // null; flagged curves are left exactly as they were.
            if (!this.hasX)
            {
                this.x = new AnimationCurve();
            }

            if (!this.hasY)
            {
                this.y = new AnimationCurve();
            }

            if (!this.hasZ)
            {
                this.z = new AnimationCurve();
            }

            if (!this.hasW)
            {
                this.w = new AnimationCurve();
            }
        }

        void Publishing.IWorkLinkPublishBehaviour<ScopeFlow>.AfterWorkLinkDeserialize(ScopeFlow scopeFlowContext)
        {

        }

        [Publishing.WorkLinkPublish][SerializeField] AnimationCurve x = new AnimationCurve();

        public AnimationCurve X
        {
            get
            {
                if (this.hasX)
                {
                    return this.x;
                }
                else
                {
                    return null;
                }
            }

            set
            {
                this.x = value;
                // Example: X = null leaves hasX false, so X still reads null after the field is
                // refilled with an empty curve.
                this.hasX = !(value is null);
            }
        }

        [Publishing.WorkLinkPublish][SerializeField] AnimationCurve y = new AnimationCurve();

        public AnimationCurve Y
        {
            get
            {
                if (this.hasY)
                {
                    return this.y;
                }
                else
                {
                    return null;
                }
            }

            set
            {
                this.y = value;
                this.hasY = !(value is null);
            }
        }

        [Publishing.WorkLinkPublish][SerializeField] AnimationCurve z = new AnimationCurve();

        public AnimationCurve Z
        {
            get
            {
                if (this.hasZ)
                {
                    return this.z;
                }
                else
                {
                    return null;
                }
            }

            set
            {
                this.z = value;
                this.hasZ = !(value is null);
            }
        }

        [Publishing.WorkLinkPublish][SerializeField] AnimationCurve w = new AnimationCurve();

        public AnimationCurve W
        {
            get
            {
                if (this.hasW)
                {
                    return this.w;
                }
                else
                {
                    return null;
                }
            }

            set
            {
                this.w = value;
                this.hasW = !(value is null);
            }
        }
    }
}
