/*
 * Per-camera extras flag marking a camera for interactive mode.
 */
namespace Scope.BundleLoader
{
    public interface ICreate2CameraExtras
    {
        public bool IsInteractiveModeCamera { get;}
    }
}
