using System;
using UnityEngine;

namespace Scope.BundleLoader
{
    public class KHRUnityLightBuilder : IKHRUnityLightBuilder
    {
        private readonly IGLTFSceneImportContext context;

        public KHRUnityLightBuilder(IGLTFSceneImportContext context)
        {
            this.context = context ?? throw new ArgumentNullException(nameof(context));
        }

        /// <summary>
        /// The light goes under the node itself and starts at the node's local origin.
        /// </summary>
        public Light Build(IKHRLight khrLight, int nodeIndex)
        {
            Transform parentNode = context.GetTransformForIndex(nodeIndex);

            Light newLight = new GameObject().AddComponent<Light>();
            newLight.transform.SetParent(parentNode, false);
            // Flips the light by 180 degrees about X to turn glTF's light direction into Unity's
            // forward axis.
            newLight.transform.Rotate(Vector3.right, 180f);

            if (khrLight.Type == KHRLight.LightType.Directional)
            {
                newLight.type = LightType.Directional;
            }
            else if (khrLight.Type == KHRLight.LightType.Point)
            {
                newLight.type = LightType.Point;
            }
            else if (khrLight.Type == KHRLight.LightType.Spot)
            {
                newLight.type = LightType.Spot;
                // Unity's spotAngle is the full cone in degrees. For example, the default 0.785 rad
                // half-angle becomes 90 degrees. A spot light with no "spot" object throws here.
                newLight.spotAngle = 2f * Mathf.Rad2Deg * khrLight.Spot.OuterConeAngle;
            }

            newLight.name = $"KHRLight_{khrLight.Type}_{khrLight.Name}";
            newLight.color = khrLight.Color;
            newLight.intensity = khrLight.Intensity;
            newLight.range = khrLight.Range;
            AdjustIntensityForStandardRenderingPipeline(newLight);

            return newLight;
        }

        /// <summary>
        /// Turns linear glTF values into the look of the built-in pipeline. The color is
        /// gamma-encoded, and the intensity is divided by pi and then raised to 1/2.2. For example,
        /// an intensity of pi becomes 1, and 4 becomes about 1.11.
        /// </summary>
        private static void AdjustIntensityForStandardRenderingPipeline(Light light)
        {
            light.color = light.color.gamma;
            light.intensity /= Mathf.PI;
            light.intensity = Mathf.Pow(light.intensity, 0.454545f);
        }
    }
}
