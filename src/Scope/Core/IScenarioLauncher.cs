using System.Threading.Tasks;

namespace Scope.Core
{
  /// <summary>
  /// Service to launch a new scenario.
  /// </summary>
  public interface IScenarioLauncher : IService
  {
    /// <summary>
    /// Launch is asynchronous; callers should await the task rather than assume the scenario is
    /// running when the call returns.
    /// </summary>
    Task Launch( ScenarioLaunchParameters parameters );
  }
}
