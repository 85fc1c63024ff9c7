namespace Scope.BundleLoader
{
    using UnityEngine;
    using UnityEngine.Rendering;

    public class RendererSettingsApplicator : IRendererSettingsApplicator
    {
        public void ApplyHighPerformanceSettings(Renderer renderer)
        {
            // No need to have light probes being sampled on model
            renderer.lightProbeUsage = LightProbeUsage.Off;
            // Reflections still blend probes with the skybox even though light probes are turned
            // off.
            renderer.reflectionProbeUsage = ReflectionProbeUsage.BlendProbesAndSkybox;

            // No need to cast shadows / receive shadows on the object
            renderer.shadowCastingMode = ShadowCastingMode.Off;
            renderer.receiveShadows = false;

            // No need to track object motion via velocity buffer
            renderer.motionVectorGenerationMode = MotionVectorGenerationMode.ForceNoMotion;
        }

        /// <summary>
        /// Skinning is limited to four bones per vertex. Motion vectors are turned off and bounds
        /// still update offscreen.
        /// </summary>
        public void ApplySkinnedMeshSettings(SkinnedMeshRenderer skin)
        {
            skin.quality = SkinQuality.Bone4;

            // No need to move skin via velocity buffer
            skin.skinnedMotionVectors = false;

            // Always update skin even when offscreen
            skin.updateWhenOffscreen = true;
        }
    }
}
