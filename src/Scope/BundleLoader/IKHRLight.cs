/*
 * A light definition in KHR_lights_punctual form: name, color, intensity, type, range and spot
 * cone properties.
 */
using UnityEngine;

namespace Scope.BundleLoader
{
	public interface IKHRLight
	{
		public string Name { get; }
		public Color Color { get; }
		public float Intensity { get; }
		public KHRLight.LightType Type { get; }
		public float Range { get; }
		public IKHRSpotLightProperties Spot { get; }
	}
}
