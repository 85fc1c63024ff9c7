/*
 * Service exposing the voice canvas as a CanvasSceneObject.
 */
namespace Scope.RemoteAR
{
    public interface IVoiceCanvasProvider : Scope.Core.IService
    {
        CanvasSceneObject CanvasObject{ get; }
    }
}
