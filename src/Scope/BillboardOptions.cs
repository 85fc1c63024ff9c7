/*
 * Serializable option set with an enable flag, per-axis locks, an offset rotation and a target;
 * its attribute exposes the public fields to the publishing tools.
 */
using UnityEngine;

namespace Scope
{
    using Publishing;

	[System.Serializable, WorkLinkPublishAllDataMembers]
	public struct BillboardOptions
	{
	    public bool Enabled;
	    public bool LockX;
	    public bool LockY;
	    public bool LockZ;
	    public Vector3 OffsetRotation;
	    public bool ForceRotateAboutCenter;
	    public GameObject Target;
	    public bool OverrideRotationAnimations;
	}
}
