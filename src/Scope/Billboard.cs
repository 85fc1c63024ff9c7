/*
 * Turns an object to face a target transform, or the AR camera when no target is set, each time
 * ApplyBillboard is called. The facing rotation comes from LookRotation and is flipped in the
 * Create1 space. Locked Euler axes are then zeroed, and the offset is composed on, plus the
 * externally set rotation when override is off. With ForceRotateAboutCenter, the turn is made
 * through a hidden helper at the centre of the renderer and collider bounds.
 */
using System;
using UnityEngine;

namespace Scope
{
	[Serializable]
	public class Billboard : MonoBehaviour
    {
		public enum ContentSpace
		{
			Create1, // Eulers in X->Y->Z order
			Create2  // Three corrected rotations ROTATION_X * ROTATION_Y * ROTATION_Z
		}

		public ContentSpace Space { get; set; }

		[SerializeField]
		private BillboardOptions billboardOptions = new BillboardOptions
		{
			Enabled = false,
			LockX = false,
			LockY = false,
			LockZ = false,
			OffsetRotation = Vector3.zero,
			ForceRotateAboutCenter = false,
			Target = null,
			OverrideRotationAnimations = true

		};

		public BillboardOptions BillboardOptions
		{
			get
			{
				return billboardOptions;
			}
			set
			{
				billboardOptions = value;
			}

		}

		private Transform TargetTransform
		{
			get
			{
				if (BillboardOptions.Target != null)
				{
					return BillboardOptions.Target.transform;
				}
				else
				{
					return ScopeSDK.ARPlatform.Camera.transform;
				}
			}
		}


		public void ApplyBillboard()
		{
			if (BillboardOptions.Enabled)
			{
				// The external rotation is captured again only on the first call, or when
				// something else changed localRotation since the last apply. This way the
				// billboard's own output is never taken as the base.
				if (!hasAppliedRotation || transform.localRotation != lastAppliedRotation)
				{
					baseLocalRotation = transform.localRotation;
				}
				baseRotation = (transform.parent != null ? transform.parent.rotation : Quaternion.identity) * baseLocalRotation;

				if (BillboardOptions.ForceRotateAboutCenter)
				{
					// Between calls the helper is a child of this object. Here it is reset to its
					// cached offset, lifted to the same parent, and made this object's parent with
					// identity local rotation, so turning it rotates the object about the centre.
					// The hierarchy is then restored.
					var centerTransform = GetCenterTransform();
					centerTransform.localPosition = this.cachedCenterLocalPosition;
					centerTransform.SetParent(transform.parent);
					transform.SetParent(centerTransform);
					transform.localRotation = Quaternion.identity;

					centerTransform.rotation = GetBillboardRotation(centerTransform.position);

					transform.SetParent(centerTransform.parent);
					centerTransform.SetParent(transform);
				}
				else
				{
					transform.rotation = GetBillboardRotation(transform.position);
				}
				lastAppliedRotation = transform.localRotation;
				hasAppliedRotation = true;
			}
		}

		private Quaternion GetBillboardRotation(Vector3 aboutPoint)
		{
			var camToObject = GetTargetPosition() - aboutPoint;
			// The vector points from aboutPoint to the target, so forward faces the target.
			// Create1 adds a half turn about Y.
			var lookRotation = Quaternion.LookRotation(camToObject, TargetTransform.up);

			if (Space == ContentSpace.Create1)
			{
				lookRotation *= Quaternion.Euler(0, 180, 0);
			}

			lookRotation = ApplyAxisLocks(lookRotation);
			lookRotation = ApplyOverride(lookRotation);
			return lookRotation;
		}

		private Quaternion ApplyAxisLocks(Quaternion billboardRoation)
		{
			// Each lock re-reads eulerAngles from the already locked result. For example, Euler
			// (10, 40, 5) with LockX and LockZ becomes (0, 40, 0).
			if (BillboardOptions.LockX)
			{
				billboardRoation = Quaternion.Euler(0.0f, billboardRoation.eulerAngles.y, billboardRoation.eulerAngles.z);
			}

			if (BillboardOptions.LockY)
			{
				billboardRoation = Quaternion.Euler(billboardRoation.eulerAngles.x, 0.0f, billboardRoation.eulerAngles.z);
			}

			if (BillboardOptions.LockZ)
			{
				billboardRoation = Quaternion.Euler(billboardRoation.eulerAngles.x, billboardRoation.eulerAngles.y, 0.0f);
			}

			return billboardRoation;
		}

		private Quaternion ApplyOverride(Quaternion billboardRoation)
		{
			if (BillboardOptions.OverrideRotationAnimations)
			{
				return billboardRoation * FromContentSpaceEulers(BillboardOptions.OffsetRotation);
			}
			else
			{
				// Without the override, the rotation last set outside the billboard is composed in, so
				// animated rotations still show on top of the billboard.
				return billboardRoation * FromContentSpaceEulers(BillboardOptions.OffsetRotation) * baseRotation;
			}

		}

		private Quaternion FromContentSpaceEulers(Vector3 eulers)
		{
			return FromContentSpaceEulers(eulers.x, eulers.y, eulers.z);
		}

		private Quaternion FromContentSpaceEulers(float x, float y, float z)
		{
			switch (Space)
			{
				case ContentSpace.Create1:
					return Quaternion.Euler(x, y, z);
				case ContentSpace.Create2:
					// Negating x cancels against the -right axis, so x turns about +X while y and
					// z turn the opposite way. For example, (30, 0, 0) gives 30 degrees about +X.
					x = -x;
					y = -y;
					z = -z;
					return Quaternion.AngleAxis(x, -Vector3.right) * Quaternion.AngleAxis(y, Vector3.up) * Quaternion.AngleAxis(z, Vector3.forward);
				default:
					throw new NotImplementedException(String.Format("Invalid content space setting: {0}", Space));
			}
		}

		[System.NonSerialized]
		private GameObject CenterPoint;

		private Vector3 cachedCenterLocalPosition;

		private Quaternion baseRotation = Quaternion.identity;

		private Quaternion baseLocalRotation = Quaternion.identity;

		private Quaternion lastAppliedRotation = Quaternion.identity;

		private bool hasAppliedRotation;

		private Vector3 GetCenter()
		{
			return GetBounds(transform).center;
		}

		private Bounds GetBounds(Transform localTransform)
		{
			// Bounds start as a zero-size box at the object's position, so the pivot always lies
			// inside the result.
			var bounds = new Bounds(localTransform.position, Vector3.zero);
			var renderer = localTransform.GetComponent<Renderer>();
			if (renderer != null)
			{
				bounds.Encapsulate(renderer.bounds);
			}
			var coll = localTransform.GetComponent<Collider>();
			if (coll != null)
			{
				bounds.Encapsulate(coll.bounds);
			}
			bounds = AccumulateChildBounds(bounds, localTransform);
			return bounds;
		}

		private Bounds AccumulateChildBounds(Bounds bounds, Transform transform)
		{
			// GetComponentsInChildren also returns this object's own components and, by default,
			// skips inactive children.
			var renderers = transform.GetComponentsInChildren<Renderer>();
			foreach (var r in renderers)
			{
				if (!ObjectIsHiddenInHierarchy(r))
				{
					bounds.Encapsulate(r.bounds);
				}
			}
			var colliders = transform.GetComponentsInChildren<Collider>();
			foreach (var c in colliders)
			{
				if (!ObjectIsHiddenInHierarchy(c))
				{
					bounds.Encapsulate(c.bounds);
				}
			}
			return bounds;
		}

		private bool ObjectIsHiddenInHierarchy(UnityEngine.Object obj)
		{
			return (((obj).hideFlags & HideFlags.HideInHierarchy) != 0);
		}

		private Vector3 GetTargetPosition()
		{
			return TargetTransform.position;
		}

		private Transform GetCenterTransform()
		{
			// The helper is created once, at the current bounds centre. ApplyBillboard restores
			// the cached local position, so later bounds changes do not move the centre.
			if (CenterPoint == null)
			{
				CenterPoint = new GameObject(gameObject.name + ".BillboardCenterPoint");
				CenterPoint.transform.position = GetCenter();
				CenterPoint.transform.SetParent(transform);
				this.cachedCenterLocalPosition = CenterPoint.transform.localPosition;
				CenterPoint.hideFlags = HideFlags.HideAndDontSave;
			}
			return CenterPoint.transform;
		}
	}
}
