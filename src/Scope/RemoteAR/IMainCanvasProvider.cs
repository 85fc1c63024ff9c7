/*
 * Service exposing the main CanvasSceneObject; the scaled, modal, toast and voice providers have
 * the same shape.
 */
namespace Scope.RemoteAR
{
    public interface IMainCanvasProvider : Scope.Core.IService
    {
        CanvasSceneObject CanvasObject { get; }
    }
}
