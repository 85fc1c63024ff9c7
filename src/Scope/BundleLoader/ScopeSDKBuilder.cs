/*
 * Turns deserialized sequence and step data into a ScopeFlow graph and wraps it in a new ScopeSDK
 * GameObject. Build fills the injected sequence and step lookups as it creates objects, so
 * afterwards they map serialized IDs to the built sequences and steps. GetStartStep reads the same
 * lookups to choose where the flow begins. Every sequence must be registered before links and
 * steps are resolved, and that fixes the order of the passes in Build.
 */
using System;
using System.Linq;
using UnityEngine;

namespace Scope.BundleLoader
{
    /// <summary>
    /// Builds a Scope SDK from deserialized data.
    /// </summary>
    public class ScopeSDKBuilder : IScopeSDKBuilder
    {
        private readonly IStepLookup stepLookup;
        private readonly ISequenceLookup sequenceLookup;

        /// <param name="stepLookup">Lookup for associating a SerializedStep to a specific ScopeFlow.IStep</param>
        /// <param name="sequenceLookup">Lookup for associating a SerializedSequence to a specific ScopeFlow.ISequence</param>
        public ScopeSDKBuilder(IStepLookup stepLookup, ISequenceLookup sequenceLookup)
        {
            // Both lookups are required because Build writes into them and GetStartStep reads from
            // them.
            this.stepLookup = stepLookup ?? throw new ArgumentNullException(nameof(stepLookup));
            this.sequenceLookup = sequenceLookup ?? throw new ArgumentNullException(nameof(sequenceLookup));
        }

        public IScopeSDK Build(SequenceExtensionData sequenceExtensionData)
        {
            var scopeFlow = new ScopeFlow();

            if (sequenceExtensionData.Sequences != null)
            {
                foreach (var sequenceData in sequenceExtensionData.Sequences)
                {
                    // This first pass only creates and registers every sequence. The second pass
                    // can then link to a NextSequenceId that appears later in the list.
                    var sequence = Sequence.Create(scopeFlow, true);
                    sequence.Name = sequenceData.Name;
                    sequenceLookup.Add(sequenceData, sequence);
                }

                foreach (var sequenceData in sequenceExtensionData.Sequences)
                {
                    // A link is skipped without any error when its own ID or its next ID is not in
                    // the lookup.
                    if (sequenceData.NextSequenceId != null &&
                        sequenceLookup.TryGetScopeFlowSequence(sequenceData.Id, out var sequence) &&
                        sequenceLookup.TryGetScopeFlowSequence(sequenceData.NextSequenceId.Value, out var nextSequence))
                    {
                        sequence.SetDefaultLink(nextSequence);
                    }
                }
            }

            if (sequenceExtensionData.Steps != null)
            {
                foreach (var stepData in sequenceExtensionData.Steps)
                {
                    // A step whose ParentSequenceId matches no built sequence is dropped silently
                    // and never enters stepLookup.
                    if (sequenceLookup.TryGetScopeFlowSequence(stepData.ParentSequenceId, out var parentSequence))
                    {
                        var step = Step.Create(parentSequence, true);
                        step.Name = stepData.Name;
                        step.AnimationSorter = Step.C2AnimationSort;
                        stepLookup.Add(stepData, step);
                    }
                }
            }

            // Must run after the step loop, because the start step comes from the sequences' steps
            // or from stepLookup.
            scopeFlow.StartStep = GetStartStep(sequenceExtensionData);

            var scopeSDKGameObject = new GameObject("ScopeSDK");
            var scopeSDK = scopeSDKGameObject.AddComponent<ScopeSDK>();

            // ScopeSDK main object has the scopeSDK component
            // name it for easy finding
            scopeSDK.name = "ScopeSDK";

            scopeSDK.scopeFlow = scopeFlow;
            scopeSDK.ChecklistModule = new GameObject("ChecklistModule").AddComponent<ChecklistModule>();

            // ensure an AudioSource exists
            var audioSource = scopeSDK.gameObject.AddComponent<AudioSource>();
            // playOnAwake is turned off, so the added AudioSource stays silent until something
            // plays on it.
            audioSource.playOnAwake = false;
            
            return scopeSDK;
        }

        /// <summary>
        /// Prefers the first step of the initial sequence. If InitialSequenceId is absent or
        /// matches no built sequence, it falls back to the first entry in Steps. Example: the ID is
        /// set but unknown and Steps is [a, b] with a built, so a's step is returned.
        /// </summary>
        private IStep GetStartStep(SequenceExtensionData sequenceExtensionData)
        {
            if (sequenceExtensionData.InitialSequenceId != null &&
                sequenceLookup.TryGetScopeFlowSequence(sequenceExtensionData.InitialSequenceId.Value, out var initialSequence))
            {
                var firstStepInInitialSequence = initialSequence.SequenceSteps.FirstOrDefault();
                // An initial sequence that exists but has no steps throws here, without trying the
                // fallback.
                if (firstStepInInitialSequence == null)
                {
                    throw new Exception("Found no step to start on.");
                }

                return firstStepInInitialSequence;
            }

            // Start scope flow on the first step in the project, if we can.
            if (sequenceExtensionData.Steps != null)
            {
                var firstStepInProject = sequenceExtensionData.Steps.FirstOrDefault();
                // Only the first listed step is tried. If its parent sequence was missing, that
                // step was never built, and the method throws even when later steps exist.
                if (firstStepInProject != null && stepLookup.TryGetScopeFlowStep(firstStepInProject.Id, out var startStep))
                {
                    return startStep;
                }
            }

            throw new Exception("Found no step to start on.");
        }
    }
}
