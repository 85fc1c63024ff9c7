/*
 * Gives the scene name for a layout.
 */
namespace Scope.RemoteAR{
    public interface ILayoutSceneDescriptor{
        string SceneName { get; }
    }
}
