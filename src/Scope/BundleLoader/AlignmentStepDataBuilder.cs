/*
 * Fills an alignment step lookup from a bundle's sequence extension data, resolving sequence and
 * step ids against the step and sequence lookups that are already built. Build runs five passes in
 * a fixed order: sequence-to-alignment-step links, per-step tracker data, step-to-sequence links,
 * intro steps of the start sequence, and the trackable-by-id table. Intro steps depend on the
 * alignment steps recorded by the earlier passes, so the order matters. Data older than version 6
 * is skipped entirely, and any id that cannot be resolved stops the build with an exception.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Scope.BundleLoader
{
    public class AlignmentStepDataBuilder : IAlignmentStepDataBuilder
    {
        /// <summary>
        /// Bundles with a dataVersion below this value carry no alignment steps; for example,
        /// version 5 makes Build return with the lookup untouched.
        /// </summary>
        public const int MIN_DATA_VERSION_WITH_ALIGNMENT_STEPS = 6;
        
        private readonly IAlignmentStepLookup alignmentStepLookup;
        private readonly IStepLookup stepLookup;
        private readonly ISequenceLookup sequenceLookup;

        public AlignmentStepDataBuilder(IAlignmentStepLookup alignmentStepLookup, IStepLookup stepLookup, ISequenceLookup sequenceLookup)
        {
            this.alignmentStepLookup = alignmentStepLookup ?? throw new ArgumentNullException(nameof(alignmentStepLookup));
            this.stepLookup = stepLookup ?? throw new ArgumentNullException(nameof(stepLookup));
            this.sequenceLookup = sequenceLookup ?? throw new ArgumentNullException(nameof(sequenceLookup));
        }

        public void Build(SequenceExtensionData sequenceExtensionData, IEnumerable<IScopeTrackable> trackables, int dataVersion)
        {
            if (dataVersion < MIN_DATA_VERSION_WITH_ALIGNMENT_STEPS)
            {
                return;
            }

            BuildSequenceToAlignmentSteps(sequenceExtensionData.Sequences);
            BuildAlignmentStepData(sequenceExtensionData.Steps);
            BuildStepToSequences();
            // This pass must follow the alignment step passes, because it stops at the first step
            // that the lookup already reports as an alignment step.
            BuildIntroSteps();
            BuildIdToTrackable(trackables);
        }
        
        private void BuildAlignmentStepData(List<StepData> stepDatas)
        {
            if (stepDatas == null)
            {
                return;
            }
            
            foreach (var stepData in stepDatas)
            {
                // Steps without tracker ids are not alignment steps and get no entry.
                if (stepData.TrackerIds == null)
                {
                    continue;
                }
                
                if (stepLookup.TryGetScopeFlowStep(stepData.Id, out var step))
                {
                    var alignmentStepData = new AlignmentStepData
                    {
                        trackerIds = stepData.TrackerIds,
                        activeTracking = stepData.ActiveTracking
                    };
                    
                    // The entry is keyed by the resolved step's ID rather than by the raw id from
                    // the data.
                    alignmentStepLookup.Add(step.ID, alignmentStepData);
                }
                else
                {
                    // An unknown step id aborts the rest of the build.
                    throw new KeyNotFoundException($"Could not find step for id {stepData.Id}");
                }
            }
        }

        private void BuildStepToSequences()
        {
            foreach (var step in stepLookup.GetSteps())
            {
                alignmentStepLookup.AddStepToSequenceReference(step.ID, step.Sequence.ID);
            }
        }

        /// <summary>
        /// Marks the leading steps of the start sequence as intro steps. For steps A, B and C where
        /// C is the first alignment step, A and B are recorded; if none of the steps is an
        /// alignment step, every step is recorded.
        /// </summary>
        private void BuildIntroSteps()
        {
            var startSequence = sequenceLookup.StartSequence;
            
            if (startSequence == null)
            {
                throw new Exception("Could not find start sequence");
            }
                
            foreach (var step in startSequence.SequenceSteps)
            {
                if (alignmentStepLookup.IsAlignmentStep(step.ID))
                {
                    break;
                }
                    
                alignmentStepLookup.AddIntroStepReference(step.ID);
            }
        }

        private void BuildSequenceToAlignmentSteps(List<SequenceData> sequenceDatas)
        {
            if (sequenceDatas == null)
            {
                return;
            }
            
            foreach (var sequenceData in sequenceDatas)
            {
                // Both the sequence and its trackers step must resolve; otherwise a
                // KeyNotFoundException names the missing id.
                if (!sequenceLookup.TryGetScopeFlowSequence(sequenceData.Id, out var sequence))
                {
                    throw new KeyNotFoundException($"Could not find sequence for id {sequenceData.Id}");
                }
                
                if (!stepLookup.TryGetScopeFlowStep(sequenceData.TrackersStep, out var alignmentStep))
                {
                    throw new KeyNotFoundException($"Could not find step for id {sequenceData.TrackersStep}");
                }
                
                alignmentStepLookup.AddSequenceToAlignmentStepReference(sequence.ID, alignmentStep.ID);
            }
        }

        private void BuildIdToTrackable(IEnumerable<IScopeTrackable> trackables)
        {
            foreach (var trackable in trackables)
            {
                alignmentStepLookup.AddTrackableForId(trackable.Id, trackable);
            }
        }
    }
}
