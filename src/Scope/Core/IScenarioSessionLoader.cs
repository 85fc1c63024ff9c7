using System.Threading.Tasks;

namespace Scope.Core
{
  /// <summary>
  /// Api for Scope scenario loading during a session.
  /// </summary>
  /// <remarks>
  /// What is accessible at this level is the most useful and useable information about a session.
  /// </remarks>
  public interface IScenarioSessionLoader : IScenarioLoader, IService
  {
    /// <summary>
    /// The session type is null when no session type is set.
    /// </summary>
    SessionTypes? ScenarioSessionType { get; }
    Task<SessionStartInfo>  LoadScenario( ScenarioSessionLoadArgs args );
    /// <summary>
    /// Unload returns a Unity Coroutine, so callers can yield on it inside their own coroutines.
    /// </summary>
    UnityEngine.Coroutine Unload( ScenarioSessionExitSource exitSource );
  }
}
