using UnityEngine;

namespace Scope
{
    /// <summary>
    /// Helper script to ensure optimal performance with Inset UI CameraControllers.  All Inset UI CameraControllers *MUST* be a child of a game
    /// object with this script attached for optimized performance.
    ///
    /// <para>
    /// This script doesn't do much at all in Play mode.  It just looks for active Inset UI CameraControllers (only one active Inset UI CameraController
    /// per panel is permitted), and disables the rendering of child CameraControllers that are not the active Inset UI CameraController.
    /// </para>
    /// <para>
    /// Authoring Mode is where the script becomes verbose.  When running in the Unity Editor, and Authoring Mode enablement is approved by
    /// Virtual Training (it requires a toggle on the currently open Scenario), all Inset UI CameraControllers are enabled.  This would be the best
    /// case scenario, however, in projects or scopes with many Inset UI CameraControllers, it can bring your computer to its knees.
    /// </para>
    /// <para>
    /// This brings us to the final component of this process.  Children Inset UI CameraControllers can be optionally set as "Force Enabled" in the
    /// inspector.  If the only Inset UI CameraControllers set to "Force Enabled" are the ones being viewed or authored, all other instances will
    /// remain disabled in Authoring Mode.  This provides an optimal balance between seeing enough information and maintaining a speedy authoring
    /// experience.
    /// </para>
    /// </summary>
    [ExecuteInEditMode]
    public class InsetCameraController : MonoBehaviour
    {
        /// <summary>
        /// Filled in Start from every child Camera, including inactive ones, since
        /// GetComponentsInChildren includes the root but not inactive children by default; order
        /// follows the hierarchy.
        /// </summary>
        InsetCamera[] insetCameras;

        void Start()
        {
            // Gather a list of Inset UI CameraControllers
            var cameras = GetComponentsInChildren<Camera>();
            insetCameras = new InsetCamera[cameras.Length];

            for (var i = 0; i < cameras.Length; i++)
            {
                // Wraps each child camera, adding an InsetCamera where there is none, so
                // DisableUnusedCameras can go through ForceEnabled.
                insetCameras[i] = InsetCamera.GetOrCreateInset(cameras[i]);
            }

            // Disable Cameras that won't be used by anyone
            DisableUnusedCameras();

            // When each step is loaded, do the same
            ScopeSDK.sdk.PostStepProcessing += Sdk_PostStepProcessing;
        }

        void OnDestroy()
        {
            if (ScopeSDK.sdk != null)
            {
                // The SDK may be destroyed before this object, so check it before unsubscribing to
                // avoid a null reference.
                ScopeSDK.sdk.PostStepProcessing -= Sdk_PostStepProcessing;
            }
        }

        void Sdk_PostStepProcessing(object sender, PostStepProcessingEventArgs args)
        {
            DisableUnusedCameras();
        }

        void DisableUnusedCameras()
        {
            foreach(var cam in insetCameras)
            {
                // A null IsCameraInUse counts as "not in use", so assigning null disables every
                // inset that is not force-enabled.
                var inUse = IsCameraInUse?.Invoke(cam.Camera) ?? false;
                if (!inUse)
                {
                    cam.Disable();
                }
            }
        }

        /// <summary>
        /// Defaults to reporting no camera in use, so unless it is replaced, every inset that is
        /// not force-enabled is turned off after each step loads.
        /// </summary>
        public System.Func<Camera, bool> IsCameraInUse
        {
            get;
            set;
        } = _ => { return false; };
    }
}
