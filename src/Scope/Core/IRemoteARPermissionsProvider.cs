namespace Scope.Core
{
  /// <summary>
  /// Whether the user may use RemoteAR, from the licence.
  /// </summary>
  public interface IRemoteARPermissionsProvider : IPermissionsProvider, IService
  {
  }
}
