using System;
using UnityEngine;
using UnityEngine.UI;
using Scope.Publishing;

namespace Scope.BundleLoader
{
    /// <summary>
    /// Used to store data that is associated with rendering to a camera target texture
    /// </summary>
    public class TargetCameraReference
    {
        /// <summary>
        /// get a reference to the camera
        /// </summary>
        public Camera Camera { get; private set; }

        /// <summary>
        /// whether the target camera was set or not
        /// </summary>
        public bool HasCamera => Camera != null;

        /// <summary>
        /// whether the render texture target has been used or not
        /// </summary>
        public bool HasCameraBeenReferenced { get; private set; }

        /// <summary>
        /// retrieve the guid of the camera, which should have been given a guid component
        /// </summary>
        public Guid CameraGUID => Camera.GetComponent<GuidComponent>().Guid;

        /// <summary>
        /// gives access to the render texture target but also designates the texture as requiring at least
        /// 1 render pass.
        /// </summary>
        public RenderTexture TargetTexture
        {
            // Reading this marks the camera as used and throws when there is no camera. Any read
            // counts, including one made only to inspect the texture.
            get
            {
                HasCameraBeenReferenced = true;
                return Camera.targetTexture;
            }
        }

        public TargetCameraReference(Camera camera)
        {
            Camera = camera;
            HasCameraBeenReferenced = false;
        }
    }
}
