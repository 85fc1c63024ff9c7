/*
 * Service exposing the toast canvas as a CanvasSceneObject.
 */
namespace Scope.RemoteAR
{
    public interface IToastCanvasProvider : Scope.Core.IService
    {
        CanvasSceneObject CanvasObject { get; }
    }
}
