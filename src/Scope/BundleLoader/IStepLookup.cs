/*
 * Registry that links serialized step Guids, runtime integer step ids, runtime steps and scene
 * ids, and records links between steps.
 */
using System;
using System.Collections.Generic;

namespace Scope.BundleLoader
{
    public interface IStepLookup
    {
        void Add(StepData stepData, IStep step);
        void AddStepLink(int stepId, int linkedStepId);
        bool TryGetScopeFlowStep(Guid serializedStepID, out IStep step);
        bool TryGetScopeFlowStep(int stepId, out IStep step);
        bool TryGetSceneIdForStep(int scopeFlowStepID, out int sceneId);
        bool TryGetSerailizedStepIdForRuntimeStepId(int stepId, out Guid guidId);
        /// <summary>
        /// Linked ids come back as a HashSet, so each linked id appears at most once per step.
        /// </summary>
        bool TryGetLinkedStepIds(int stepId, out HashSet<int> linkedStepIds);
        IEnumerable<int> GetStepIds();
        IEnumerable<IStep> GetSteps();
    }
}
