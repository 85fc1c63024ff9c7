/*
 * Links a material texture property to a camera by GUID. SetTargetTexture does not check the GUID
 * itself, so a mismatch must be ruled out with IsMatchingCamera beforehand.
 */
using System;
using UnityEngine;

namespace Scope.BundleLoader
{
    public class MaterialTargetTexture
    {
        public Material Material;
        public string PropertyName;
        public Guid CameraGuid;

        public MaterialTargetTexture(Material material, string propertyName, Guid cameraGuid)
        {
            Material = material;
            PropertyName = propertyName;
            CameraGuid = cameraGuid;
        }

        public bool IsMatchingCamera(TargetCameraReference camera) => camera.CameraGUID == CameraGuid;

        public void SetTargetTexture(TargetCameraReference camera)
        {
            Material.SetTexture(PropertyName, camera.TargetTexture);
        }
    }
}
