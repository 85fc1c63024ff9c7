/*
 * Wraps a Camera so that it can be switched off unless it is forced on. Awake enables the camera.
 * Disable does nothing while ForceEnabled holds, which is true when the serialized flag is set or
 * AuthoringInformation reports authoring. GetOrCreateInset attaches this component to a camera on
 * demand.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Scope
{
    [ExecuteInEditMode]
    [RequireComponent(typeof(Camera))]
    public class InsetCamera : MonoBehaviour
    {
        [SerializeField]
        private bool forceEnabled;
        public bool ForceEnabled
        {
            get
            {
                // Authoring overrides the serialized flag, so while authoring, Disable cannot
                // switch off any inset camera.
                return forceEnabled || AuthoringInformation.IsAuthoring();
            }
        }
        public Camera Camera
        {
            get;
            private set;
        }

        [HideInInspector]
        public IAuthoringInformation AuthoringInformation = new AuthoringInformation();

        public void Awake()
        {
            Camera = GetComponent<Camera>();
            Enable();
        }

        public void Enable()
        {
            Toggle(true);
        }

        public void Disable()
        {
            if (ForceEnabled)
            {
                return;
            }

            Toggle(false);
        }

        public void SetForceEnabled(bool force)
        {
            forceEnabled = force;

            // Clearing the flag does not disable the camera; it only lets a later Disable take
            // effect.
            if (ForceEnabled)
            {
                Enable();
            }
        }

        void Toggle(bool toggle)
        {
            // enabled is written only when it actually changes.
            if (Camera.enabled != toggle)
            {
                Camera.enabled = toggle;
            }
        }

        public static InsetCamera GetOrCreateInset(Camera camera)
        {
            // Reuses an existing component, so repeated calls never add duplicates.
            var insetCam = camera.GetComponent<InsetCamera>();
            if (insetCam == null)
            {
                insetCam = camera.gameObject.AddComponent<InsetCamera>();
            }

            return insetCam;
        }
    }
}
