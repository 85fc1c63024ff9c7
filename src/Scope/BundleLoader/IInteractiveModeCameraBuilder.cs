/*
 * Builds interactive-mode cameras for a step from the glTF root and camera extras keyed by integer
 * id.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using GLTF.Schema;

namespace Scope.BundleLoader
{
    public interface IInteractiveModeCameraBuilder
    {
        Task BuildAsync(GLTFRoot root, int stepId, Dictionary<int, ICreate2CameraExtras> idToExtras);
    }
}
