/*
 * Turns a glTF camera definition into a Unity Camera on the transform of the glTF node that
 * references it. The id-only overload finds the first node whose camera matches, fetches the
 * definition and passes both to the full overload. That overload gets or loads the node's
 * transform and adds the Camera. It then applies a fixed background, culling layer and tiny render
 * target, copies the projection settings, turns the camera to Unity's facing and registers it in
 * the camera lookup.
 */
using GLTF.Schema;
using System;
using System.Linq;
using System.Threading.Tasks;
using UnityEngine;

namespace Scope.BundleLoader
{
    public class CameraBuilder : ICameraBuilder
    {
        private readonly ICameraLookup cameraLookup;
        private readonly IRenderTextureFactory renderTextureFactory;
        /// <summary>
        /// Fixed opaque dark gray used as the solid background of every camera built here.
        /// </summary>
        private readonly Color CLEAR_COLOR = new Color(0.266f, 0.266f, 0.266f, 1);
        private readonly IGLTFSceneImportContext context;

        public CameraBuilder(IRenderTextureFactory renderTextureFactory, ICameraLookup cameraLookup, IGLTFSceneImportContext context)
        {
            this.renderTextureFactory = renderTextureFactory ?? throw new ArgumentNullException(nameof(renderTextureFactory));
            this.cameraLookup = cameraLookup ?? throw new ArgumentNullException(nameof(cameraLookup));
            this.context = context ?? throw new ArgumentNullException(nameof(context));
        }

        /// <summary>
        /// The camera id is also used as the index into the root's camera list. It throws when no
        /// node references that camera or the definition at that index is null.
        /// </summary>
        public async Task<Camera> BuildAsync(CameraId cameraId)
        {
            // First, find what node the camera belongs to
            var nodeIndex = context.GetRoot().Nodes
                .Select((node, index) => new { Value = node, Id = index })
                .FirstOrDefault(node => node.Value.Camera != null && node.Value.Camera.Id == cameraId.Id)?.Id;

            if (nodeIndex == null)
                throw new Exception($"Could not find node index for camera {cameraId.Id}");


            // Second, find the camera instance for the ID. (this is awkward named)
            var gltfCamera = context.GetRoot().Cameras[cameraId.Id];

            if (gltfCamera == null)
                throw new Exception($"Could not find camera for camera {cameraId.Id}");

            // Finally, build the unity camera
            return await BuildAsync((int)nodeIndex, gltfCamera, cameraId);
        }


        /// <summary>
        /// Callers that already know the node and definition can call this directly. A type other
        /// than orthographic or perspective keeps Unity's default projection.
        /// </summary>
        public async Task<Camera> BuildAsync(int nodeIndex, GLTFCamera gLTFCamera, CameraId cameraId)
        {
            var transform = context.GetTransformForIndex(nodeIndex);

            if (transform == null)
            {
                // If the node's transform is not available yet, it is loaded here, so the
                // component always has a GameObject to go on.
                transform = await context.LoadTransformForIndexAsync(nodeIndex);
            }

            var camera = transform.gameObject.AddComponent<Camera>();

            SetClearFlags(camera);
            SetCullingMaskToWorklinkContentOnly(camera);
            AssignDummyRenderTarget(camera);

            // Build the camera based on what type it is
            if (gLTFCamera.Type == CameraType.orthographic)
            {
                BuildOrthographicCamera(camera, gLTFCamera.Orthographic);
            }
            else if (gLTFCamera.Type == CameraType.perspective)
            {
                BuildPerspectiveCamera(camera, gLTFCamera.Perspective);
            }

            ConvertGLTFDirectionToUnity(camera);

            // Registered after all settings are applied; an entry with the same id is overwritten,
            // as CameraLookup.Add shows.
            cameraLookup.Add(cameraId, camera);

            return camera;
        }

        private void SetClearFlags(Camera camera)
        {
            camera.clearFlags = CameraClearFlags.SolidColor;
            camera.backgroundColor = CLEAR_COLOR;
        }

        // Make sure the camera is only picking up Worklink content layers
        private void SetCullingMaskToWorklinkContentOnly(Camera camera)
        {
            // Only the layer with this name is rendered, so content on any other layer is
            // invisible to these cameras.
            camera.cullingMask = (1 << LayerMask.NameToLayer("WorkLink Content"));
        }

        private void AssignDummyRenderTarget(Camera camera)
        {
            // We create a render texture here to minimize log spam. Unity's default behavior is to
            // render to the back buffer, which generates a warning when rendering in the editor
            camera.targetTexture = renderTextureFactory.CreateRenderTexture(new RenderTextureDescriptor(2, 2));
        }

        private void ConvertGLTFDirectionToUnity(Camera camera)
        {
            // glTF cameras look down their local -Z while Unity cameras look down +Z, so a 180°
            // turn about local Y is multiplied onto the existing rotation.
            camera.transform.localRotation *= Quaternion.Euler(0, 180, 0);
        }

        private void BuildPerspectiveCamera(Camera camera, CameraPerspective gLTFCamera)
        {
            camera.orthographic = false;
            camera.aspect = (float)gLTFCamera.AspectRatio;
            // glTF gives the vertical field of view in radians and Unity expects degrees; for
            // example, 0.7854 rad becomes 45°.
            camera.fieldOfView = (float)gLTFCamera.YFov * Mathf.Rad2Deg;
            camera.farClipPlane = (float)gLTFCamera.ZFar;
            camera.nearClipPlane = (float)gLTFCamera.ZNear;
        }

        private void BuildOrthographicCamera(Camera camera, CameraOrthographic gLTFCamera)
        {
            camera.orthographic = true;
            camera.orthographicSize = (float)gLTFCamera.YMag;
            camera.farClipPlane = (float)gLTFCamera.ZFar;
            camera.nearClipPlane = (float)gLTFCamera.ZNear;
        }
    }
}
