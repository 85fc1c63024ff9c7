/*
 * Builds Unity cameras asynchronously, either from a camera id alone or from a glTF camera on a
 * node.
 */
using System.Threading.Tasks;
using UnityEngine;

namespace Scope.BundleLoader
{
    public interface ICameraBuilder
    {
        Task<Camera> BuildAsync(CameraId cameraId);
        Task<Camera> BuildAsync(int nodeIndex, GLTF.Schema.GLTFCamera gLTFCamera, CameraId cameraId);
    }
}
