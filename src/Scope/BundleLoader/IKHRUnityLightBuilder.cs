/*
 * Builds a Unity Light for a node from a light definition.
 */
using UnityEngine;

namespace Scope.BundleLoader
{
	public interface IKHRUnityLightBuilder
	{
		Light Build(IKHRLight khrLight, int nodeIndex);
	}
}
