using System;
using System.Collections.Generic;
using System.Linq;
using Scope.BundleLoader;
using UnityEngine;

namespace Scope.Core
{
	/// <summary>
	/// Arguments for subscribers to UnloadScenario event.
	/// </summary>
	public class UnloadScenarioEventArgs : EventArgs
	{
		/// <summary>
		/// The tranform that will become the parent of the bundle's root object once it is loaded.
		/// </summary>
		public readonly Transform RootParenter;

		public readonly ScenarioSessionExitSource ExitSource;

		public UnloadScenarioEventArgs(Transform RootParenter, ScenarioSessionExitSource ExitSource)
		{
			this.RootParenter = RootParenter;
			this.ExitSource = ExitSource;
		}
	}

	public class ScenarioAccessTimeUpdatedEventArgs : EventArgs
	{
		public string Id { get; }

		public DateTime LastLoadTime { get; }

		public ScenarioAccessTimeUpdatedEventArgs(string id, DateTime lastLoadTime)
		{
			Id = id;
			LastLoadTime = lastLoadTime;
		}
	}

	public class ScenarioLoadFailureEventArgs : EventArgs
	{
		public readonly Exception Exception;
		public readonly string Error;
		public readonly bool IsLocal;

		public ScenarioLoadFailureEventArgs(string error, bool isLocal, Exception exception)
		{
			Error = error;
			IsLocal = isLocal;
			Exception = exception;
		}
	}

	/// <summary>
	/// Arguments to subscribers to TrackablesAvailable event
	/// </summary>
	public class TrackablesAvailableEventArgs : EventArgs
	{
		/// <summary>
		/// A collection of trackables that are available from the current scenarios
		/// </summary>
		public readonly IEnumerable<IScopeTrackable> Trackables;

		public TrackablesAvailableEventArgs(IEnumerable<IScopeTrackable> trackables)
		{
			this.Trackables = trackables;
		}
	}

	/// <summary>
	/// Arguments to subscribers to ScenarioLoaded event
	/// </summary>
	public class ScenarioLoadedEventArgs : EventArgs
	{
		public ScenarioLoadType ScenarioLoadType { get; }

		public ScenarioLoadedEventArgs(ScenarioLoadType scenarioLoadType)
		{
			ScenarioLoadType = scenarioLoadType;
		}
	}

	public class SessionStartInfo
	{
		public ScenarioSessionEnterSource EnterSource { get; }
		public int StartStepIndex { get; }
		public IArContentDescription ARContent { get; }

		public SessionStartInfo(ScenarioSessionEnterSource enterSource, int startStepIndex, IArContentDescription arContent)
		{
			EnterSource = enterSource;
			StartStepIndex = startStepIndex;
			ARContent = arContent;
		}
	}
}
