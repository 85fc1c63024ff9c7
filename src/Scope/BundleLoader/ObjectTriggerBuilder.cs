/*
 * Attaches selectable triggers to scene nodes and their callouts, resolving node indices to
 * transforms through the import context. BuildAsync wraps a trigger from ITriggerBuilder in a
 * Create2Selectable on the node, and also on its callout when the trigger data asks for one.
 * Build3dQuizTriggersForStep walks a step's 3D checklist items and puts a Quiz3dAnswerTrigger on
 * each answer node, plus a non-primary one on a CalloutView callout. Every selectable or trigger
 * it creates is registered in the passed registry under its node index, so a node can end up with
 * two entries.
 */
namespace Scope.BundleLoader
{
    using Scope.Core;
    using Scope.UI;
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using UnityEngine;

    public class ObjectTriggerBuilder : IObjectTriggerBuilder
    {
        private readonly ITriggerBuilder triggerBuilder;
        private readonly IGLTFSceneImportContext context;
        private readonly IStepLookup stepLookup;
        private readonly ICalloutLookup calloutLookup;
        private readonly IOutlineEffectService outlineEffectService;
        private readonly IHighlightSphereEffectService highlightSphereEffectService;
        private readonly IVoiceCommandService voiceCommandService;

        public ObjectTriggerBuilder(ITriggerBuilder triggerBuilder, IGLTFSceneImportContext context, IStepLookup stepLookup, ICalloutLookup calloutLookup,
                                    IOutlineEffectService outlineEffectService, IHighlightSphereEffectService highlightSphereEffectService,
                                    IVoiceCommandService voiceCommandService)
        {
            this.triggerBuilder = triggerBuilder ?? throw new ArgumentNullException(nameof(triggerBuilder));
            this.context = context ?? throw new ArgumentNullException(nameof(context));
            this.stepLookup = stepLookup ?? throw new ArgumentNullException(nameof(stepLookup));
            this.calloutLookup = calloutLookup ?? throw new ArgumentNullException(nameof(calloutLookup));
            this.outlineEffectService = outlineEffectService ?? throw new ArgumentNullException(nameof(outlineEffectService));
            this.highlightSphereEffectService = highlightSphereEffectService ?? throw new ArgumentNullException(nameof(highlightSphereEffectService));
            this.voiceCommandService = voiceCommandService ?? throw new ArgumentNullException(nameof(voiceCommandService));
        }

        /// <summary>
        /// Fails before adding any component when the node index has no transform.
        /// </summary>
        public async Task BuildAsync(ITriggerData triggerData, int sourceStepId, IStepSelectableRegistry selectableStepRegistry)
        {
            var nodeTransform = context.GetTransformForIndex(triggerData.NodeIndex);

            if (nodeTransform == null) 
            {
                throw new NodeReferenceException($"Trigger node index ({triggerData.NodeIndex}) is invalid");
            }

            // The callout gets its own trigger from a separate triggerBuilder call, registered
            // under the same node index as the node's own selectable. A node flagged for a callout
            // but missing from calloutLookup throws KeyNotFoundException here, before the node
            // itself is touched.
            if (triggerData.CalloutTrigger)
            {
                var calloutGameObject = BuildCalloutTrigger(triggerData.NodeIndex);
                var calloutSelectable = calloutGameObject.AddComponent<Create2Selectable>();
                var calloutTrigger = await triggerBuilder.BuildAsync(triggerData, sourceStepId);

                calloutSelectable.Initialize(calloutTrigger);

                selectableStepRegistry.RegisterSelectableForNode(triggerData.NodeIndex, calloutSelectable);
            }

            var gameObject = nodeTransform.gameObject;

            // Any existing collider of any type is kept; a BoxCollider is added only when there is
            // none.
            if (gameObject.GetComponent<Collider>() == null)
            {
                gameObject.AddComponent<BoxCollider>();
            }

            var selectable = gameObject.AddComponent<Create2Selectable>();
            var trigger = await triggerBuilder.BuildAsync(triggerData, sourceStepId);

            selectable.Initialize(trigger);
            selectableStepRegistry.RegisterSelectableForNode(triggerData.NodeIndex, selectable);
        }

		/// <summary>
		/// Throws when the step id is unknown; checklist items that are not 3D are skipped.
		/// </summary>
		public void Build3dQuizTriggersForStep(int sourceStepId, IStepSelectableRegistry selectableStepRegistry)
        {
            if (!stepLookup.TryGetScopeFlowStep(sourceStepId, out var step))
            {
                throw new StepReferenceException($"No step found for step id {sourceStepId}");
            }

            foreach (var checklistItem in step.ChecklistItems)
            {
                if (checklistItem.Is3D)
                {
                    Build3dQuizTriggersForChecklistItem(checklistItem, sourceStepId, selectableStepRegistry);
                }
            }
        }

        private void Build3dQuizTriggersForChecklistItem(IChecklistItem checklistItem, int sourceStepId, IStepSelectableRegistry selectableStepRegistry)
        {
            var answerNodeIndices = checklistItem.AnswerNodeIndices;

            if (answerNodeIndices == null)
            {
                return;
            }

            // answerNodeIndices must hold at least one entry per option, because it is indexed
            // with the option index i.
            for (var i = 0; i < checklistItem.Options.Length; ++i)
            {
                var answerNodeIndex = answerNodeIndices[i];

                // The first null entry ends the whole item, so later options get no trigger even
                // if their indices are set: with indices {4, null, 7}, only option 0 is built.
                if (answerNodeIndex == null)
                {
                    return;
                }

                var nodeTransform = context.GetTransformForIndex(answerNodeIndex.Value);

                if (nodeTransform == null) 
                {
                    throw new NodeReferenceException($"Trigger node index ({answerNodeIndex}) is invalid");
                }

                var gameObject = nodeTransform.gameObject;

                BuildQuizTriggerForObject(gameObject, checklistItem, sourceStepId, answerNodeIndex.Value, i, selectableStepRegistry);
            }
        }

        /// <summary>
        /// The step is looked up again here, and a missing Checklist throws rather than leaving the
        /// trigger half configured.
        /// </summary>
        private void BuildQuizTriggerForObject(GameObject triggerObject, IChecklistItem checklistItem, int sourceStepId, int nodeIndex, int answerIndex, IStepSelectableRegistry selectableStepRegistry)
        {
            if (!stepLookup.TryGetScopeFlowStep(sourceStepId, out var step))
            {
                throw new StepReferenceException($"No step found for step id {sourceStepId}");
            }

            var checklist = step.Checklist ?? throw new ChecklistItemReferenceException($"Not checklist for step {sourceStepId} found");

            var trigger = triggerObject.AddComponent<Quiz3dAnswerTrigger>();

            trigger.Checklist = checklist;
            trigger.ChecklistItem = checklistItem;
            trigger.AnswerIndex = answerIndex;
            trigger.OutlineEffectService = outlineEffectService;
            trigger.HighlightSphereEffectService = highlightSphereEffectService;
            trigger.VoiceCommandService = voiceCommandService;
			trigger.IsPrimaryTrigger = true;
			selectableStepRegistry.RegisterSelectableForNode(nodeIndex, trigger);
			
            // A callout trigger is added only when the callout found is a CalloutView, and it is
            // marked non-primary. The primary trigger keeps a reference to the view.
            if (calloutLookup.TryGetValue(nodeIndex, out var callout))
            {
                if (callout is CalloutView calloutView)
                {
                    var calloutGameObject = BuildCalloutTrigger(nodeIndex);
                    trigger.Callout = calloutView;

                    var calloutTrigger = calloutGameObject.AddComponent<Quiz3dAnswerTrigger>();
                    calloutTrigger.Checklist = checklist;
                    calloutTrigger.ChecklistItem = checklistItem;
                    calloutTrigger.AnswerIndex = answerIndex;
                    calloutTrigger.OutlineEffectService = outlineEffectService;
                    calloutTrigger.HighlightSphereEffectService = highlightSphereEffectService;
                    calloutTrigger.VoiceCommandService = voiceCommandService;
                    calloutTrigger.IsPrimaryTrigger = false;

                    selectableStepRegistry.RegisterSelectableForNode(nodeIndex, calloutTrigger);
                }
            }

            // Passing true includes inactive children, so every MeshRenderer with a MeshFilter
            // under the object gets a MeshCollider built from its shared mesh.
            var renderers = triggerObject.GetComponentsInChildren<MeshRenderer>(true);

            foreach (var renderer in renderers)
            {
                var filter = renderer.GetComponent<MeshFilter>();

                if (filter != null)
                {
                    var collider = renderer.gameObject.AddComponent<MeshCollider>();
                    collider.sharedMesh = filter.sharedMesh;
                }
            }


            // Skinned renderers need no MeshFilter check, because the mesh is read from the
            // renderer itself.
            var skinnedRenderers = triggerObject.GetComponentsInChildren<SkinnedMeshRenderer>(true);

            foreach (var skin in skinnedRenderers)
            {
                var collider = skin.gameObject.AddComponent<MeshCollider>();
                collider.sharedMesh = skin.sharedMesh;
            }
        }

        /// <summary>
        /// Reuses a BoxCollider already on the callout or adds one, then hands it to the callout
        /// through SetCollider before returning the callout's GameObject.
        /// </summary>
        private GameObject BuildCalloutTrigger(int nodeIndex)
        {
            if (!calloutLookup.TryGetValue(nodeIndex, out var callout))
            {
                throw new KeyNotFoundException($"Could not find callout with node index {nodeIndex}");
            }

            var gameObject = callout.gameObject;

            var collider = gameObject.GetComponent<BoxCollider>();

            if (collider == null)
            {
                collider = gameObject.AddComponent<BoxCollider>();
            }

            callout.SetCollider(collider);

            return gameObject;
        }
    }
}
