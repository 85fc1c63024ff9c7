using Scope.BundleLoader;

namespace Scope.Core
{
	/// <summary>
	/// Launch parameters for a scenario opened from a project link. The source is always
	/// ProjectLink.
	/// </summary>
	public class ProjectLinkLaunchParameters : ScenarioLaunchParameters
	{
		public IProjectLinkData ProjectLinkData { get; }
		public bool FinishScenarioSession { get; }

		/// <summary>
		/// Initializes a new instance of the <see cref="ProjectLinkLaunchParameters"/> class
		/// </summary>
		/// <param name="scenario">The scenario to launch</param>
		/// <param name="loadType">Whether the scenario should be loaded from the server or locally</param>
		/// <param name="link">The selected <see cref="IProjectLinkData"/></param>
		/// <param name="finishScenarioSession">Whether the current scenario session should be finished before loading the new scenario</param>
		public ProjectLinkLaunchParameters(IScenarioDescription scenario, ScenarioLoadType loadType, IProjectLinkData link, bool finishScenarioSession)
			: base(scenario, loadType, ScenarioSessionEnterSources.ProjectLink)
		{
			ProjectLinkData = link;
			FinishScenarioSession = finishScenarioSession;
		}
	}

	/// <summary>
	/// Parameters for launching a scenario
	/// </summary>
	public class ScenarioLaunchParameters
	{
		public IScenarioDescription Scenario { get; }
		public ScenarioLoadType LoadType { get; }
		public ScenarioSessionEnterSource Source { get; }

		/// <summary>
		/// Initializes a new instance of the <see cref="ScenarioLaunchParameters"/> class
		/// </summary>
		/// <param name="scenario">The scenario to launch</param>
		/// <param name="loadType">Whether the scenario should be loaded from the server or locally</param>
		public ScenarioLaunchParameters(IScenarioDescription scenario, ScenarioLoadType loadType, ScenarioSessionEnterSource source)
		{
			Scenario = scenario;
			LoadType = loadType;
			Source = source;
		}
	}
}
