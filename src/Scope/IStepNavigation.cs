using System;
using System.IO;
using Scope.Core;

namespace Scope
{
	/// <summary>
	/// Manages the users ability to move to different steps. Defined by the user selected navigation mode.
	/// </summary>
	public interface IStepNavigation
	{
		/// <summary>
		/// True while a step change is in progress, so re-entrant navigation calls can be told
		/// apart.
		/// </summary>
		bool IsNavigating { get; }

		/// <summary>
		/// Write and Read must use the same binary layout for navigation state to round-trip.
		/// </summary>
		void Write(BinaryWriter writer);

		void Read(BinaryReader reader, NavigationSource navigationSource, UserPermaLink userPermaLink);

		/// <summary>
		/// Restores history from saved step IDs, in the order the stack gives them.
		/// </summary>
		void ResumeWithStepStack(Int32[] resumeStepStack);

		void GotoStep(int step, NavigationSource navigationSource, UserPermaLink userPermaLink, bool noHistory = false);

		/// <summary>
		/// Returns false when there is no step to move to.
		/// </summary>
		bool Next(NavigationSource navigationSource, UserPermaLink userPermaLink);
		
		bool NextByLinkName(string linkName, NavigationSource navigationSource, UserPermaLink userPermaLink);

		bool Previous(NavigationSource navigationSource, UserPermaLink userPermaLink);
		
		void RegisterScopeFlow(IScopeFlow scopeFlow);

		/// <summary>
		/// Check to see if there is a next step. This accounts for things like the current step being not-visited etc
		/// </summary>
		bool PeekNext(out int nextStepId);
		/// <summary>
		/// The overloads with an out parameter report the target step without moving, and return
		/// false when there is none.
		/// </summary>
		bool PeekNext(int stepID,  out int nextStepId);
		bool PeekNext(string linkname, out int nextStepId);

		bool PeekPrevious(out int previousStepId);
		bool PeekPrevious(int stepID, out int previousStepId);
	}
}
