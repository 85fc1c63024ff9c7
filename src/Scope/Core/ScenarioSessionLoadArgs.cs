using System;
using Scope.BundleLoader;

namespace Scope.Core
{
	public class ConfigureSessionEventArgs : EventArgs
	{
		public IScenarioSessionDescription LoadedSession { get; }
		public SessionTypes SessionType { get; }
		public int ARContentId { get; }

		public ConfigureSessionEventArgs(IScenarioSessionDescription loadedSession, SessionTypes sessionType, int arContentId)
		{
			LoadedSession = loadedSession;
			SessionType = sessionType;
			ARContentId = arContentId;
		}
	}

	/// <summary>
	/// Exception to inform that scenario load has failed
	/// </summary>
	public class ScenarioLoadFailureException : Exception
	{
		public ScenarioLoadFailureException(string message)
			: base(message)
		{
		}
	}

	/// <summary>
	/// Arguments to subscribers to ProjectLinkClicked event
	/// </summary>
	public class ProjectLinkClickedEventArgs : EventArgs
	{
		public IProjectLinkData Link { get; }

		public ProjectLinkClickedEventArgs(IProjectLinkData link)
		{
			Link = link;
		}
	}

	/// <summary>
	/// Arguments to subscribers to ScenarioLoaded present an error to the user.
	/// </summary>
	public class ProjectLinkLoadErrorEventArgs : EventArgs
	{
		public readonly string Title; // The bold title text displayed in the error message.
		public readonly string Error; // The body of the error message.

		public ProjectLinkLoadErrorEventArgs(string title, string error)
		{
			Title = title;
			Error = error;
		}
	}

	/// <summary>
	/// Cached state during loading of the scenario
	/// </summary>
	public class ScenarioSessionLoadArgs
	{
		public ScenarioLoadType ScenarioLoadType { get; private set; }
		public ScenarioSessionEnterSource EnterSource { get; private set; }
		public IScenarioDescription Scenario { get; private set; }
		public IScenarioSessionDescription ScenarioSession { get; private set; }		
		public SessionTypes? SessionType { get; private set; }

		public ScenarioSessionLoadArgs(ScenarioLoadType scenarioLoadType,
			ScenarioSessionEnterSource enterSource,
			IScenarioDescription scenario,
			IScenarioSessionDescription scenarioSession,
			SessionTypes? sessionType
		)
		{
			ScenarioLoadType = scenarioLoadType;
			EnterSource = enterSource;
			Scenario = scenario;
			ScenarioSession = scenarioSession;
			SessionType = sessionType;
		}
	}
}
