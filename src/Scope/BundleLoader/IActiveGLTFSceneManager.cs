/*
 * Switches which loaded glTF scene is active, selected by its integer scene id.
 */
namespace Scope.BundleLoader
{
    public interface IActiveGLTFSceneManager
    {
        void SetSceneActive(int sceneId);
    }
}
