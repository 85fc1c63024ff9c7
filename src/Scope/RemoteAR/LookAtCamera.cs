/*
 * Turns an object each tick to face the active camera, around its vertical axis only. Setup
 * registers UpdateAnnotation with the tick provider and CleanUp removes it, so CleanUp must follow
 * Setup.
 */
using Scope.Core;
using UnityEngine;

namespace Scope.RemoteAR
{
    public class LookAtCamera : MonoBehaviour
    {
        private IActiveCameraProvider activeCameraProvider;
        private ITickProvider tickProvider;

        public void Setup(IActiveCameraProvider activeCameraProvider, ITickProvider tickProvider)
        {
            if (activeCameraProvider == null)
            {
                throw new System.ArgumentNullException("activeCameraProvider");
            }

            if (tickProvider == null)
            {
                throw new System.ArgumentNullException("tickProvider");
            }

            this.activeCameraProvider = activeCameraProvider;
            this.tickProvider = tickProvider;

            tickProvider.RegisterForTick(UpdateAnnotation);
        }

        public void CleanUp()
        {
            tickProvider.UnregisterTick(UpdateAnnotation);
        }

        private void UpdateAnnotation(float timeDelta)
        {
            var euler = transform.localRotation.eulerAngles;
            var xAngle = euler.x;
            var zAngle = euler.z;
            transform.LookAt(activeCameraProvider.ActiveCamera.transform);
            // LookAt sets all three angles, and the earlier x and z angles are then restored, so
            // only yaw follows the camera. For example, a start of (10, 0, 5) and a LookAt result
            // of (35, 120, 0) give (10, 120, 5).
            euler = transform.localRotation.eulerAngles;
            euler.x = xAngle;
            euler.z = zAngle;
            transform.localRotation = Quaternion.Euler(euler);
        }
    }
}
