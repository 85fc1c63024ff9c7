using System;
using System.Collections.Generic;
using Scope.Core;

namespace Scope.BundleLoader
{
	/// <summary>
	/// StepLookup caches the data from the break down serialized document and serialized document itself so that we don't mix up
	/// our guids from one serialized doc to the next. The guids provided in the serial document are
	///  not guaranteed to be unique across multiple docs.
	/// </summary>
	public class StepLookup : IStepLookup
	{
		/// <summary>
		/// Keyed by the step guid from the document; the other maps are keyed by the runtime step
		/// ID.
		/// </summary>
		private readonly Dictionary<Guid, IStep> scopeFlowStepLookup = new Dictionary<Guid, IStep>();
		private readonly Dictionary<int, Guid> stepIdLookup = new Dictionary<int, Guid>();
		private readonly Dictionary<int, int> stepSceneIdLookup = new Dictionary<int, int>();
		private readonly Dictionary<int, HashSet<int>> linkedStepLookup = new Dictionary<int, HashSet<int>>();

		public bool TryGetScopeFlowStep(Guid serializedStepID, out IStep step)
		{
			return scopeFlowStepLookup.TryGetValue(serializedStepID, out step);
		}

		public bool TryGetSceneIdForStep(int scopeFlowStepID, out int sceneId)
		{
			return stepSceneIdLookup.TryGetValue(scopeFlowStepID, out sceneId);
		}

		public bool TryGetSerailizedStepIdForRuntimeStepId(int stepId, out Guid guidId)
		{
			return stepIdLookup.TryGetValue(stepId, out guidId);
		}

		/// <summary>
		/// Looks up the guid first, then the step; returns false if either lookup misses.
		/// </summary>
		public bool TryGetScopeFlowStep(int stepId,out IStep step)
		{
			step = null;
			if(TryGetSerailizedStepIdForRuntimeStepId(stepId, out var guid))
			{
				return scopeFlowStepLookup.TryGetValue(guid, out step);
			}
			return false;
		}

		public bool TryGetLinkedStepIds(int stepId, out HashSet<int> linkedStepIds)
		{
			return linkedStepLookup.TryGetValue(stepId, out linkedStepIds);
		}

		/// <summary>
		/// Returns every runtime step ID registered through Add.
		/// </summary>
		public IEnumerable<int> GetStepIds() => stepSceneIdLookup.Keys;

		public IEnumerable<IStep> GetSteps() => scopeFlowStepLookup.Values;

		/// <summary>
		/// Add a Step Guid to ScopeFlow objects
		/// </summary>
		/// <param name="stepData"></param>
		/// <param name="step"></param>
		public void Add(StepData stepData, IStep step)
		{
			scopeFlowStepLookup.Add(stepData.Id, step);
			stepIdLookup.Add(step.ID, stepData.Id);
			stepSceneIdLookup.Add(step.ID, stepData.SceneId);
		}

		/// <summary>
		/// A duplicate link between the same pair is ignored by the set.
		/// </summary>
		public void AddStepLink(int stepId, int linkedStepId)
		{
			if(!linkedStepLookup.ContainsKey(stepId))
			{
				linkedStepLookup[stepId] = new HashSet<int>();
			}
			linkedStepLookup[stepId].Add(linkedStepId);
		}
	}
}
