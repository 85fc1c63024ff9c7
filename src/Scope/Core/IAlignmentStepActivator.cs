using System;
using Scope.Core;

namespace Scope.Core
{
	/// <summary>
	/// Activate virtual trackable steps based on what trackables are scanned during alignment. If
	/// no alignable trackables are found by aligning, does not activate any steps. If multiple
	/// alignable trackables are found, opens a dialog with those trackables so the user can choose
	/// between them.
	/// </summary>
	public interface IAlignmentStepActivator : IService
	{
		/// <summary>
		/// Used to look up the alignment steps for a trackable.
		/// </summary>
		IAlignmentStepLookup AlignmentStepLookup { get; }

		event EventHandler<AlignedEventArgs> Aligned;
		event EventHandler<AlignmentStepActivatedEventArgs> AlignmentStepActivated;

		/// <value>
		/// Returns true if at least one trackable is detected, and that trackable has at least
		/// one alignation step.
		/// </value>
		bool CanAlign { get; }
		/// <summary>
		/// The Is* flags report where the flow stands relative to the alignment steps.
		/// </summary>
		bool IsPastFirstAlignmentStep { get; }
		bool IsAlignmentRequired { get; }
		bool IsInAlignmentStep { get; }
		bool IsOn3DContentStep { get; }
		/// <summary>
		/// With a null trackable, the detected trackables are used, as described for the type; if
		/// goToNextStepOnCompletion is true, the flow moves on once alignment is done.
		/// </summary>
		void AlignToAlignmentStepForCurrentSequence(NavigationSource navigationSource, bool goToNextStepOnCompletion = false, IScopeTrackable trackable = null);
		/// <summary>
		/// Clears alignment progress so that alignment can run again.
		/// </summary>
		void Reset();
	}
}
