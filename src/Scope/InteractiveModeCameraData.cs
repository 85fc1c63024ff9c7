/*
 * Plain position and rotation pair for a camera pose.
 */
using System.Xml.Serialization;
using UnityEngine;

namespace Scope
{
	public struct InteractiveModeCameraData {
		public Vector3 position;
		public Quaternion rotation;
	}
}
