/*
 * Holds a user's saved progress and state for a scenario, plus a session GUID string for resuming
 * it.
 */
using System;

namespace Scope.Core
{
	public enum PersistentPerUserState
	{
		Unresolved,
		NoSession,
		NotStarted,
		InProgress,
		Complete,
	}

	public interface IScenarioPersistentPerUserInfo
	{
		float Progress { get; set; }
		PersistentPerUserState State { get; set; }

		string ResumableSessionGuid { get; set; }
	}
}
