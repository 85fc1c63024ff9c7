/*
 * Service that selects a given workspace image snapshot.
 */
namespace Scope.Core
{
  public interface IWorkspaceSnapshotSelector : IService
  {
    void Select( IWorkspaceImageSnapshot workspaceSnapshot );
  }
}
