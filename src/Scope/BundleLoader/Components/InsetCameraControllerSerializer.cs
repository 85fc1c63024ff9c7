/*
 * Deserializes an InsetCameraController through the generic field/property pass, then adjusts its
 * cameras and its in-use flag. Every Camera under the controller gets one fixed culling mask. The
 * controller is marked in use according to the target-texture applier it shares with the camera
 * serializer.
 */
using UnityEngine;
using System;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;

namespace Scope.BundleLoader.Components
{
    public class InsetCameraControllerSerializer : SimpleSerializer<InsetCameraController>
    {
        /// <summary>
        /// The complement of the four named layers' mask, so cameras render every layer except
        /// those four.
        /// </summary>
        public static readonly int InsetCameraCullingMask = ~LayerMask.GetMask("VideoTexture", "UI", "Mesh", "SpatialMesh");

        private readonly ITargetTextureApplier targetTextureApplier;

        public InsetCameraControllerSerializer(IWorkLinkDeserializer deserializer, IUnitySceneSerializer unitySceneSerializer, ITargetTextureApplier targetTextureApplier, params string[] serializeFields)
            : base(deserializer, unitySceneSerializer, serializeFields)
        {
            this.targetTextureApplier = targetTextureApplier;
        }

        public override async Task DeserializeAsync(InsetCameraController component, JObject json)
        {
            await base.DeserializeAsync(component, json);

            // GetComponentsInChildren includes cameras on the controller's own GameObject as well
            // as on its descendants.
            foreach (Camera camera in component.GetComponentsInChildren<Camera>())
            {
                camera.cullingMask = InsetCameraCullingMask;
            }

            // CameraSerializer shares this applier and comes earlier in the scene serializer's
            // list, so the flag reflects the cameras already processed.
            component.IsCameraInUse = targetTextureApplier.HasCameraBeenReferenced;
        }
    }
}
