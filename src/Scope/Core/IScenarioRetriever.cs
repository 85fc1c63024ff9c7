using System.Threading.Tasks;

namespace Scope.Core
{
  /// <summary>
  /// Get a scenario that can then be loaded via the scenario loader.
  /// </summary>
  /// <remarks>
  /// This abstraction is needed so that the load process can be provided different types of scenarios instead of just the one in the project.
  /// </remarks>
  public interface IScenarioRetriever
  {
    /// <summary>
    /// Returns the load type alongside the description so the loader knows how to load what was
    /// found.
    /// </summary>
    Task<(IScenarioDescription, Scope.BundleLoader.ScenarioLoadType)> GetScenario( int scenarioID );
  }
}
