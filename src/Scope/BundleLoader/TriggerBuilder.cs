/*
 * Creates runtime trigger objects from deserialized trigger data, choosing a construction path by
 * trigger type. Navigation triggers resolve their target step and record a link from the source
 * step. Visibility and callout triggers check that the target node exists in the imported scene.
 * Project-link and URL triggers copy their settings. Only the visibility path is asynchronous,
 * because it may load a material.
 */
using System;
using System.Threading.Tasks;
using Scope.Core;
using UnityEngine;

namespace Scope.BundleLoader
{
    public class TriggerBuilder : ITriggerBuilder
    {
        private readonly IStepLookup stepLookup;
        private readonly IVisibilityManager visibilityManager;
        private readonly IScenarioUrlOpener scenarioUrlOpener;
        private readonly IGLTFSceneImportContext context;

        public TriggerBuilder(
            IGLTFSceneImportContext context,
            IStepLookup stepLookup, 
            IVisibilityManager visibilityManager, 
            IScenarioUrlOpener scenarioUrlOpener)
        {
            this.context = context ?? throw new ArgumentNullException(nameof(context));
            this.stepLookup = stepLookup ?? throw new ArgumentNullException(nameof(stepLookup));
            this.visibilityManager = visibilityManager ?? throw new ArgumentNullException(nameof(visibilityManager));
            this.scenarioUrlOpener = scenarioUrlOpener ?? throw new ArgumentNullException(nameof(scenarioUrlOpener));
        }
        
        /// <summary>
        /// Returns null for any trigger type without a case here; unresolved references surface as
        /// exceptions from the helper methods instead.
        /// </summary>
        public async Task<ITrigger> BuildAsync(ITriggerData triggerData, int sourceStepId)
        {
            switch (triggerData.Type)
            {
                case TriggerType.MoveToStep:
                    return BuildNavigationTrigger(sourceStepId, triggerData);
                case TriggerType.VisibilityToggle:
                    return await BuildVisibilityToggle(triggerData);
                 case TriggerType.CalloutToggle:
                     return BuildCalloutToggle(triggerData);
                case TriggerType.ProjectLink:
                    return BuildProjectLink(triggerData);
                case TriggerType.Url:
                    return BuildURLLinkTrigger(triggerData);
            }

            return null;
        }
        
        private ITrigger BuildNavigationTrigger(int sourceStepId, ITriggerData triggerData)
        {
            // TargetStep is Guid.Empty when the stored string does not parse; whatever the GUID, a
            // failed lookup throws StepReferenceException.
            if (stepLookup.TryGetScopeFlowStep(triggerData.TargetStep, out var scopeflowStep))
            {
                var trigger = new StepNavigationTrigger(scopeflowStep.ID);
                // The link is recorded only once the target step has been found, before the
                // trigger is returned.
                stepLookup.AddStepLink(sourceStepId, scopeflowStep.ID);
                return trigger;
            }

            throw new StepReferenceException($"No step found for guid {triggerData.TargetStep}");
        }
        
        private async Task<ITrigger> BuildVisibilityToggle(ITriggerData triggerData)
        {
            var targetTransform = context.GetTransformForIndex(triggerData.TargetObject);
            if (targetTransform == null)
            {
                throw new NodeReferenceException($"Visibility target object ({triggerData.TargetObject}) is invalid");
            }

            Material customMaterial = null;

            // The material is loaded only when an index is given and the visibility is Custom; in
            // every other case the trigger receives a null material.
            if (triggerData.CustomMaterial != null && triggerData.TargetObjectVisibility == Visibility.Custom)
            {
                customMaterial = await context.GetMaterialForIndexAsync(triggerData.CustomMaterial.Value);
            }

            var scopeAsset = ScopeAsset.FindOrCreate<Create2ScopeAsset>(targetTransform.gameObject, true, false, true);
            
            var trigger = new VisibilityToggleTrigger(visibilityManager, triggerData.TargetObjectVisibility, customMaterial, scopeAsset);
            return trigger;
        }

        private ITrigger BuildCalloutToggle(ITriggerData triggerData)
        {
            if (context.GetTransformForIndex(triggerData.TargetObject) == null)
            {
                throw new NodeReferenceException($"Callout target object ({triggerData.TargetObject}) is invalid");
            }
            // The callout ID is the string form of the GUID that AsGuid gives for the target node
            // index.
            var calloutID = triggerData.TargetObject.AsGuid().ToString();
            var trigger = new CalloutVisibilityToggleTrigger(calloutID);
            return trigger;
        }

        private ITrigger BuildProjectLink(ITriggerData triggerData)
        {
            var trigger = new ProjectLinkTrigger();
            // Any mode other than Offline counts as online.
            trigger.Offline = triggerData.ProjectLinkMode == ProjectLinkMode.Offline;
            trigger.ScenarioName = triggerData.ScenarioName;
            // ScenarioId is copied only for online links, so offline triggers keep its default
            // value; ScenarioName is copied either way.
            if (!trigger.Offline)
                trigger.ScenarioId = triggerData.ScenarioId;
            
            return trigger;
        }

        private ITrigger BuildURLLinkTrigger(ITriggerData triggerData)
        {
            var trigger = new UrlLinkTrigger(scenarioUrlOpener, triggerData.Url);
            return trigger;
        }

    }
}
