/*
 * Defines the exceptions and event payloads for scenario sessions and remote sessions. Most
 * payloads are fixed at construction in readonly fields or get-only properties;
 * FailedToJoinRemoteSessionEventArgs is the exception, with a public settable Error. The remote
 * session payloads take an incoming message object, throw ArgumentNullException when it is null,
 * and copy its fields out, casting modality and inset event type values to local enums. The other
 * classes carry step ids, sessions, scenarios, load types and session GUIDs from the code that
 * raises an event to its subscribers.
 */
using System;
using Scope.BundleLoader;
using UnityEngine;

namespace Scope.Core
{
	/// <summary>
	/// Exception to inform that remote session failed to start
	/// </summary>
	public class RemoteSessionFailedToStartException : System.Exception
	{
		/// <summary>
		/// Used when there is only a message and no underlying exception to chain.
		/// </summary>
		public RemoteSessionFailedToStartException(string message)
			: base(message)
		{
		}

		/// <summary>
		/// Reuses the inner exception's message and keeps it as InnerException; a null argument
		/// throws NullReferenceException when its Message is read.
		/// </summary>
		public RemoteSessionFailedToStartException(Exception innerException)
			: base(innerException.Message, innerException)
		{
		}
	}

	public class FailedToJoinRemoteSessionEventArgs : EventArgs
	{
		/// <summary>
		/// The constructor takes nothing, so the code raising the event assigns Error afterwards;
		/// if it does not, Error stays null.
		/// </summary>
		public string Error;

		public FailedToJoinRemoteSessionEventArgs()
		{
		}
	}

	public class ScenarioScreenshotUploadedEvent : EventArgs
	{
		public int ScreenshotId { get; }
		public DateTime UploadTime { get; }

		/// <summary>
		/// Both values are fixed here and cannot change after construction.
		/// </summary>
		public ScenarioScreenshotUploadedEvent(int screenshotId, DateTime uploadTime)
		{
			this.ScreenshotId = screenshotId;
			this.UploadTime = uploadTime;
		}
	}

	/// <summary>
	/// Arguments to subscriber's of the session created event
	/// </summary>
	public class SessionCreatedEventArgs : EventArgs
	{
		public int StartStepID { get; }
		public IScenarioSessionDescription LoadedSession { get; }
		public ScenarioSessionEnterSource EnterSource { get; }

		/// <summary>
		/// No argument is checked, so a null loadedSession reaches subscribers unchanged.
		/// </summary>
		public SessionCreatedEventArgs(
			int startStepID,
			IScenarioSessionDescription loadedSession,
			ScenarioSessionEnterSource source)
		{
			this.StartStepID = startStepID;
			this.LoadedSession = loadedSession;
			this.EnterSource = source;
		}
	}

	/// <summary>
	/// Arguments to subscribers to the session exited event
	/// </summary>
	public class SessionExitedEventArgs : EventArgs
	{
		public ScenarioSessionExitSource ExitSource { get; }
		public IProjectLinkData LinkData { get; }

		/// <summary>
		/// linkData is optional, so subscribers have to allow a null LinkData.
		/// </summary>
		public SessionExitedEventArgs(ScenarioSessionExitSource exitSource, IProjectLinkData linkData = null)
		{
			ExitSource = exitSource;
			LinkData = linkData;
		}
	}

	/// <summary>
	/// Args to sunscribers to the checklist toggled event
	/// </summary>
	public class ChecklistToggledEventArgs : EventArgs
	{
		public bool ShouldOpen { get; private set; }
		public bool BlockedNavigation { get; private set; }
		public ChecklistItemPriority BlockingPriority { get; private set; }

		public ChecklistToggledEventArgs(bool shouldOpen, bool blockedNavigation, ChecklistItemPriority blockingPriority)
		{
			ShouldOpen = shouldOpen;
			BlockedNavigation = blockedNavigation;
			BlockingPriority = blockingPriority;
		}

		/// <summary>
		/// Shortcut for a toggle that blocks nothing: navigation stays unblocked and the priority
		/// is Passive.
		/// </summary>
		public ChecklistToggledEventArgs(bool shouldOpen)
		{
			ShouldOpen = shouldOpen;
			BlockedNavigation = false;
			BlockingPriority = ChecklistItemPriority.Passive;
		}
	}

	#region Remote Session Events

	/// <summary>
	/// Arguments to subscriber's of the remote session loading event
	/// </summary>
	public class RemoteSessionLoadingEventArgs : EventArgs
	{
		public readonly ScenarioLoadType ScenarioLoadType;
		public readonly IScenarioDescription Scenario;

		public RemoteSessionLoadingEventArgs(ScenarioLoadType scenarioLoadType, IScenarioDescription scenario)
		{
			this.ScenarioLoadType = scenarioLoadType;
			this.Scenario = scenario;
		}
	}

	/// <summary>
	/// Arguments to subscribers of the session resuming event... We will need a session GUID in here.
	/// </summary>
	public class RemoteSessionResumingEventArgs : EventArgs
	{
		public readonly Guid SessionGuid;
		public readonly ScenarioLoadType ScenarioLoadType;
		public readonly IScenarioDescription Scenario;

		public RemoteSessionResumingEventArgs(
			ScenarioLoadType scenarioLoadType,
			IScenarioDescription scenario,
			Guid SessionGuid)
		{
			this.ScenarioLoadType = scenarioLoadType;
			this.Scenario = scenario;
			this.SessionGuid = SessionGuid;
		}
	}

	/// <summary>
	/// Has the same fields as RemoteSessionResumingEventArgs, but is a separate type, so
	/// subscribers can tell the two events apart by type.
	/// </summary>
	public class ResolveSessionResumingEventArgs : EventArgs
	{
		public readonly Guid SessionGuid;
		public readonly ScenarioLoadType ScenarioLoadType;
		public readonly IScenarioDescription Scenario;

		public ResolveSessionResumingEventArgs(
			ScenarioLoadType scenarioLoadType,
			IScenarioDescription scenario,
			Guid SessionGuid)
		{
			this.ScenarioLoadType = scenarioLoadType;
			this.Scenario = scenario;
			this.SessionGuid = SessionGuid;
		}
	}

	public class ModalityChangeEventArgs : EventArgs
	{
		public readonly Modality Modality;

		public ModalityChangeEventArgs(ModalityChangeEvent e)
		{
			if (e == null)
			{
				// nameof gives the type name here, so ParamName reads ModalityChangeEvent rather
				// than the parameter name e.
				throw new ArgumentNullException(nameof(ModalityChangeEvent));
			}

			// An enum cast does not check the value, so a number with no matching Modality member
			// still converts without error.
			this.Modality = (Modality)e.Modality;
		}
	}

	public class LocalScenarioLoadedEventArg : EventArgs
	{
		public readonly string ScenarioPath;

		/// <summary>
		/// Takes only the scenario path from the local session request.
		/// </summary>
		public LocalScenarioLoadedEventArg(RequestNewLocalSession evnt)
		{
			if (evnt == null)
			{
				throw new System.ArgumentNullException(nameof(evnt));
			}

			this.ScenarioPath = evnt.ScenarioPath;
		}
	}

	public class OnlineScenarioLoadedEventArg : EventArgs
	{
		public readonly int ScenarioId;
		public readonly int CompanyId;
		public readonly int Version;

		/// <summary>
		/// Copies the scenario id, company id and version from the online session request.
		/// </summary>
		public OnlineScenarioLoadedEventArg(RequestNewOnlineSession evnt)
		{
			if (evnt == null)
			{
				throw new System.ArgumentNullException(nameof(evnt));
			}

			this.ScenarioId = evnt.ScenarioId;
			this.CompanyId = evnt.CompanyId;
			this.Version = evnt.Version;
		}
	}

	public class LocalSessionCreatedEventArg : EventArgs
	{
		public readonly string ScenarioPath;
		public readonly Guid SessionGuid;

		/// <summary>
		/// Adds the new session's GUID to the path taken from the local session message.
		/// </summary>
		public LocalSessionCreatedEventArg(LocalSessionCreated evnt)
		{
			if (evnt == null)
			{
				throw new System.ArgumentNullException(nameof(evnt));
			}

			this.ScenarioPath = evnt.ScenarioPath;
			this.SessionGuid = evnt.SessionGuid;
		}
	}

	public class OnlineSessionCreatedEventArg : EventArgs
	{
		public readonly int ScenarioId;
		public readonly int CompanyId;
		public readonly int Version;
		public readonly Guid SessionGuid;

		/// <summary>
		/// Copies the same three online scenario values as the request payload, plus the GUID of
		/// the session that was created.
		/// </summary>
		public OnlineSessionCreatedEventArg(OnlineSessionCreated evnt)
		{
			if (evnt == null)
			{
				throw new System.ArgumentNullException(nameof(evnt));
			}

			this.ScenarioId = evnt.ScenarioId;
			this.CompanyId = evnt.CompanyId;
			this.Version = evnt.Version;
			this.SessionGuid = evnt.SessionGuid;
		}
	}

	public class SessionResumeRequestedEventArgs : EventArgs
	{
		public readonly int ScenarioId;
		public readonly int CompanyId;
		public readonly int Version;
		public readonly Guid SessionGuid;

		public SessionResumeRequestedEventArgs(RequestResumedOnlineSession evnt)
		{
			if (evnt == null)
			{
				throw new System.ArgumentNullException(nameof(evnt));
			}

			this.ScenarioId = evnt.ScenarioId;
			this.CompanyId = evnt.CompanyId;
			this.Version = evnt.Version;
			// On this message the source field is spelled SessionGUID, unlike SessionGuid on the
			// others.
			this.SessionGuid = evnt.SessionGUID;
		}
	}

	public class SelectableClickEventArg : EventArgs
	{
		public readonly Guid Id;

		/// <summary>
		/// Carries only the GUID of the clicked selectable.
		/// </summary>
		public SelectableClickEventArg(SelectableClickEvent evnt)
		{
			if (evnt == null)
			{
				throw new System.ArgumentNullException(nameof(evnt));
			}

			this.Id = evnt.Id;
		}
	}

	public class InsetSynchronizationEventArgs : EventArgs
	{
		public readonly string Property;
		public readonly InsetSynchronizationEventType EventType;

		public InsetSynchronizationEventArgs(InsetSynchronizationEvent evnt)
		{
			if (evnt == null)
			{
				throw new System.ArgumentNullException(nameof(evnt));
			}

			this.Property = evnt.Property;
			// The same unchecked enum cast as in the modality payload applies to the event type.
			this.EventType = (InsetSynchronizationEventType)evnt.EventType;
		}
	}

	public class ScopeSDKActivationEventArgs : EventArgs
	{
		public readonly ScenarioSessionEnterSource EnterSource;
		public readonly int StartStepID;
		public readonly IScopeSDK ScopeSDK;

		/// <summary>
		/// Passes the entry source, start step id and SDK instance through unchanged, with no null
		/// checks.
		/// </summary>
		public ScopeSDKActivationEventArgs(ScenarioSessionEnterSource EnterSource, int StartStepID, IScopeSDK ScopeSDK)
		{
			this.EnterSource = EnterSource;
			this.StartStepID = StartStepID;
			this.ScopeSDK = ScopeSDK;
		}
	}

	/// <summary>
	/// Arguments to broadcast updates to the recording state of a session,
	/// whether it is actively recording (ex. screen recording, moving, etc.)
	/// </summary>
	public class SessionRecordingState : EventArgs
	{
		// The current recording state of a session
		public readonly RecordingState RecordingState;

		/// <summary>
		/// Constructs an instance of session recording status
		/// </summary>
		/// <param name="recordingState">The current recording state of a session</param>
		public SessionRecordingState(RecordingState recordingState)
		{
			// Assigned once; the readonly field cannot be pointed elsewhere after construction.
			this.RecordingState = recordingState;
		}
	}

	#endregion
}
