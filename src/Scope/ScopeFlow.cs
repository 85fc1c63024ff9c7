/*
 * Holds an interaction's sequences and decides which step is current. Navigation takes two phases:
 * QueueStep or SetSequenceStepById enqueue a step, DequeueStep takes the oldest, and
 * StartCurrentStep deactivates the old step and activates the new one. Next-step lookups walk
 * within a sequence and then into the following sequence. Before publish serialization the start
 * step is saved as a sequence index and a step index. After deserialization those indices are
 * resolved back, and each sequence is relinked to this flow.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Scope;
using Scope.Core;
using Scope.Publishing;
using UnityEngine;

namespace Scope
{
	/// <summary>
	/// ScopeFlow defines all the Sequences inside an interaction.
	/// </summary>
	public class ScopeFlow : IWorkLinkPublishBehaviour<ScopeFlow>, IScopeFlow, IStepProvider 
	{
		/// <summary>
		/// A navigation request: the target step, where the request came from and which user made
		/// it.
		/// </summary>
		public class QueueableStep
		{
			public Step Step { get; }
			public UserPermaLink UserPermaLink { get; }
			public NavigationSource NavigationSource { get; }

			public QueueableStep(Step step, NavigationSource navigationSource, UserPermaLink userPermaLink)
			{
				Step = step;
				NavigationSource = navigationSource;
				UserPermaLink = userPermaLink;
			}
		}

		[WorkLinkPublish]
		[SerializeField]
		ScopeFlowMetaData meta = new ScopeFlowMetaData();
		[WorkLinkPublish]
		[SerializeField]
		List<Sequence> sequences = new List<Sequence>();
		[WorkLinkPublish]
		int startStep_seqIndex;
		[WorkLinkPublish]
		int startStep_stepIndex;

		/// <summary>
		/// Pending navigation requests, served oldest first; an entry stays until DequeueStep
		/// removes it.
		/// </summary>
		private readonly Queue<QueueableStep> stepQueue = new Queue<QueueableStep>();

		void IWorkLinkPublishBehaviour<ScopeFlow>.BeforeWorkLinkSerialize(ScopeFlow scopeFlowContext)
		{
			// StartStep must be set and sit in one of the listed sequences for these indices to
			// resolve.
			startStep_seqIndex = Sequences.IndexOf(StartStep.Sequence);
			startStep_stepIndex = sequences[startStep_seqIndex].SequenceSteps.IndexOf(StartStep);
		}

		void IWorkLinkPublishBehaviour<ScopeFlow>.AfterWorkLinkSerialize()
		{}

		void IWorkLinkPublishBehaviour<ScopeFlow>.AfterWorkLinkDeserialize(ScopeFlow scopeFlowContext)
		{
			// The saved indices pick the same step again from the restored list; e.g. 1 and 2 give
			// the third step of the second sequence.
			StartStep = sequences[startStep_seqIndex].SequenceSteps[startStep_stepIndex];

			foreach(var seq in sequences)
			{
				seq.ScopeFlow = this;
			}
		}

		public IStep StartStep { get; set; }

		public ScopeFlowMetaData Meta
		{
			get { return meta; }
		}

		public List<Sequence> Sequences
		{
			get { return sequences; }
		}

		IReadOnlyList<ISequence> IScopeFlow.Sequences
		{
			// Builds a new read-only copy on each call, so later changes to Sequences do not show
			// up in it.
			get { return Sequences.ToList<ISequence>().AsReadOnly(); }
		}

		public Step QueuedStep
		{
			get
			{
				// Peeks without removing, so this is the step DequeueStep returns next, unless
				// DequeueStep then discards it for already being current.
				if (!stepQueue.Any())
				{
					return null;
				}

				return stepQueue.Peek().Step;
			}
		}

		IStep IStepProvider.QueuedStep => QueuedStep;
		IStep IStepProvider.CurrentStep => CurrentStep;
		IStep IStepProvider.StartStep => StartStep;
		ISequence IStepProvider.CurrentSequence => CurrentSequence;

		public ISequence CurrentSequence
		{
			// Only valid once StartCurrentStep has set a current step.
			get { return CurrentStep.Sequence; }
		}

		public Step CurrentStep { get; private set; }

		public bool HasCurrentStep { get; private set; }


		#region APIs

		public IStep GetNextStep()
		{
			// Tries the next step in the current sequence first; at its end, asks for the
			// following sequence with an empty argument and takes that sequence's NextStep(null),
			// or null when there is no such sequence.
			var nextStep = CurrentSequence.NextStep(CurrentStep);

			if (nextStep == null)
			{
				var nextSeq = CurrentSequence.Next("");
				if (nextSeq == null)
				{
					return null;
				}
				return nextSeq.NextStep(null);
			}
			else
			{
				return nextStep;
			}
		}

		public Step PeekNext(IStep fromStep = null)
		{
			// Same walk as GetNextStep but from any step, defaulting to the current one; gives
			// null when there is neither.
			if (fromStep == null)
			{
				fromStep = CurrentStep;
			}
			if (fromStep == null)
			{
				return null;
			}
			Step nextStep = fromStep.Sequence.NextStep(fromStep);

			if (nextStep == null)
			{
				var nextSeq = fromStep.Sequence.Next("");
				if (nextSeq == null)
				{
					return null;
				}
				return nextSeq.NextStep(null);
			}
			else
			{
				return nextStep;
			}
		}

		public IEnumerable<GameObject> GetAllAnimatedGameObjects()
		{
			// Lists the game object of every channel in every group of every step, once per
			// channel that uses it; the query is lazy and runs when enumerated.
			var q = from sequence in Sequences
					from step in sequence.SequenceSteps
					from @group in step.Groups
					from channel in @group.Channels
					select channel.gameObject;

			return q;
		}

		public void QueueStep(Step stepItem, NavigationSource navigationSource, UserPermaLink userPermaLink)
		{
			var queueableStep = new QueueableStep(stepItem, navigationSource, userPermaLink);
			stepQueue.Enqueue(queueableStep);
		}

		public void Animate()
		{
			if (HasCurrentStep)
			{
				CurrentStep.Animate();
			}
		}

		public void CalculateConditionals()
		{
			if (HasCurrentStep)
			{
				CurrentStep.CalculateConditionals();
			}
		}

		public QueueableStep DequeueStep()
		{
			if (stepQueue.Count == 0) return null;
			var queueableStep = stepQueue.Dequeue();
			// A request for the step that is already current is consumed and reported as null, so
			// selecting that step again does nothing.
			if(CurrentStep == queueableStep.Step) return null;
			return queueableStep;
		}

		public void StartCurrentStep(QueueableStep data)
		{
			// The old step is deactivated before the switch; the new one has its audio stopped
			// before it activates.
			CurrentStep?.Deactivate();
			CurrentStep = data.Step;
			HasCurrentStep = true;
			CurrentStep.StopAudio();
			CurrentStep.Activate();
			if (Meta.AutoPlayInsets)
			{
				// Subscribes for one post-step pass; AutoPlayInsets unsubscribes itself after
				// playing the inset of whichever step is current at that moment.
				ScopeSDK.sdk.PostStepProcessing += AutoPlayInsets;
			}
		}

		void AutoPlayInsets(object sender, PostStepProcessingEventArgs args)
		{
			CurrentStep.AutoPlayInset();
			ScopeSDK.sdk.PostStepProcessing -= AutoPlayInsets;
		}

		public bool SetSequenceStepById(int id, NavigationSource navigationSource, UserPermaLink userPermaLink)
		{
			// Enqueues the first step with the given ID, scanning sequences in list order; gives
			// false with nothing queued when no step matches.
			foreach (var sequence in sequences)
			{
				foreach (var step in sequence.SequenceSteps)
				{
					if (step.ID == id)
					{
						var queueableStep = new QueueableStep(step, navigationSource, userPermaLink);
						stepQueue.Enqueue(queueableStep);
						return true;
					}
				}
			}

			return false;
		}

		public void ClearAssetCaches()
		{
			foreach (var step in GetAllSteps())
			{
				step.ClearAssetCaches();
			}
		}

		public string GetCurrentProperty(string type)
		{
			// Before any step has started, reads give an empty string and writes are dropped.
			return HasCurrentStep ? CurrentStep.GetProperty(type) : "";
		}

		public void SetCurrentProperty(string type, string value)
		{
			if (!HasCurrentStep) return;
			CurrentStep.SetProperty(type, value);
		}

		#endregion

		#region Find APIs

		public Sequence FindSequenceById(int id)
		{
			foreach (Sequence s in sequences)
			{
				if (s.ID == id)
				{
					return s;
				}
			}
			return null;
		}

		public Step FindSequenceStepById(int id)
		{
			foreach (Sequence s in sequences)
			{
				foreach (Step step in s.SequenceSteps)
				{
					if (step.ID == id)
					{
						return step;
					}
				}
			}
			return null;
		}

		#endregion
		public IEnumerable<IStep> GetAllSteps()
		{
			// Lazy, sequence by sequence in list order, so steps come out in flow order.
			foreach (var sequence in sequences)
			{
				foreach (var step in sequence.SequenceSteps)
				{
					yield return step;
				}
			}
		}

		public IEnumerable<IChecklistItem> GetAllChecklistItems()
		{
			foreach (var step in GetAllSteps())
			{
				foreach (var item in step.ChecklistItems)
				{
					yield return item;
				}
			}
		}

		public IEnumerable<IChecklist> GetAllChecklists()
		{
			foreach (var step in GetAllSteps())
			{
				if (step.Checklist != null)
				{
					yield return step.Checklist;
				}
			}
		}

		/// <summary>
		/// True when any step's checklist has the Quiz type; steps without a checklist are skipped.
		/// </summary>
		public bool ContainsQuizCheckList => GetAllChecklists().Any(x => x.Type == ChecklistType.Quiz);
	}
}
