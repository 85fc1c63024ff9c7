/*
 * Service exposing the main scaled canvas as a CanvasSceneObject.
 */
namespace Scope.RemoteAR
{
    public interface IMainScaledCanvasProvider : Scope.Core.IService
    {
        CanvasSceneObject CanvasObject { get; }
    }
}
