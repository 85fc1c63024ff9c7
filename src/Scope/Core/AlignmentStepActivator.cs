/*
 * Reads the current step from ScopeSDK.sdk on every access, so every property is recomputed each
 * time and is false while there is no SDK, flow or current step.
 * AlignToAlignmentStepForCurrentSequence finds the current step's alignment step and a trackable,
 * can queue a one-shot advance, then raises AlignmentStepActivated, jumps, marks the first
 * alignment as done and raises Aligned. IsPastFirstAlignmentStep stays set until Reset.
 */
using System;
using System.Linq;
using UnityEngine;

namespace Scope.Core
{
	/// <summary>
	/// Aligns with the trackables that tracking reports detected: the current sequence's alignment
	/// step is activated when one of its trackers is detected (the first, where several are).
	/// </summary>
	public class AlignmentStepActivator : IAlignmentStepActivator
	{
		public IAlignmentStepLookup AlignmentStepLookup { get; }

		public event EventHandler<AlignedEventArgs> Aligned;
		public event EventHandler<AlignmentStepActivatedEventArgs> AlignmentStepActivated;

		public AlignmentStepActivator(IAlignmentStepLookup alignmentStepLookup)
		{
			AlignmentStepLookup = alignmentStepLookup ?? throw new ArgumentNullException(nameof(alignmentStepLookup));
		}

		private static ScopeFlow Flow => ScopeSDK.sdk == null ? null : ScopeSDK.sdk.scopeFlow;
		private static int? CurrentStepId => Flow != null && Flow.HasCurrentStep ? Flow.CurrentStep.ID : (int?)null;

		/// <summary>
		/// This scans every AbstractScopeTrackable object on each call. Null trackerIds match
		/// nothing, so the result is null.
		/// </summary>
		private IScopeTrackable DetectedTrackable(AlignmentStepData data) =>
			UnityEngine.Object.FindObjectsOfType<AbstractScopeTrackable>()
				.FirstOrDefault(t => t.IsCurrentlyDetected && (data.trackerIds ?? Enumerable.Empty<Guid>()).Contains(t.Id));

		public bool CanAlign => CurrentStepId is int id && AlignmentStepLookup.TryGetAlignmentDataForStep(id, out var data) && DetectedTrackable(data) != null;
		public bool IsPastFirstAlignmentStep { get; private set; }
		public bool IsAlignmentRequired => CurrentStepId is int id && AlignmentStepLookup.TryGetAlignmentStepId(id, out _) && !IsPastFirstAlignmentStep;
		public bool IsInAlignmentStep => CurrentStepId is int id && AlignmentStepLookup.IsAlignmentStep(id);
		public bool IsOn3DContentStep => CurrentStepId is int id && !AlignmentStepLookup.IsAlignmentStep(id) && !AlignmentStepLookup.IsIntroStep(id);

		public void AlignToAlignmentStepForCurrentSequence(NavigationSource navigationSource, bool goToNextStepOnCompletion = false, IScopeTrackable trackable = null)
		{
			if (!(CurrentStepId is int id) || !AlignmentStepLookup.TryGetAlignmentStepId(id, out var alignmentStepId)
				|| !AlignmentStepLookup.TryGetAlignmentDataForStep(alignmentStepId, out var data))
				return;
			// A trackable passed in skips the detection scan entirely.
			trackable = trackable ?? DetectedTrackable(data);
			if (trackable == null)
				return;

			var sdk = ScopeSDK.sdk;
			if (goToNextStepOnCompletion)
			{
				EventHandler<PostStepProcessingEventArgs> next = null;
				// The handler removes itself on the first PostStepProcessing of any step. It
				// advances only if that step is the alignment step, otherwise it is dropped
				// without calling Next.
				next = (_, e) =>
				{
					sdk.PostStepProcessing -= next;
					if (e.StepID == alignmentStepId)
						sdk.Next(navigationSource, sdk.User.PermaLink);
				};
				// It is subscribed before JumpTo so that the processing of the jump itself is
				// seen.
				sdk.PostStepProcessing += next;
			}
			AlignmentStepActivated?.Invoke(this, new AlignmentStepActivatedEventArgs(IsPastFirstAlignmentStep ? AlignmentStepActivatedEventArgs.ActivationType.Realignment : AlignmentStepActivatedEventArgs.ActivationType.Navigation));
			sdk.JumpTo(navigationSource, alignmentStepId, sdk.User.PermaLink);
			IsPastFirstAlignmentStep = true;
			Debug.Log($"Aligned to {trackable.Name} at step {alignmentStepId}");
			Aligned?.Invoke(this, new AlignedEventArgs(data));
		}

		public void Reset()
		{
			// Clearing the flag makes IsAlignmentRequired true again on steps that have an
			// alignment step.
			IsPastFirstAlignmentStep = false;
		}
	}
}
