/*
 * Service exposing the modal canvas as a CanvasSceneObject.
 */
namespace Scope.RemoteAR
{
    public interface IModalCanvasProvider : Scope.Core.IService
    {
        CanvasSceneObject CanvasObject { get; }
    }
}
