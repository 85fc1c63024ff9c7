/*
 * Lookup contract tying alignment step data to step and sequence ids, marking intro steps and
 * mapping trackables by Guid; the Try methods report a miss by returning false.
 */
using System.Collections.Generic;

namespace Scope
{
    public interface IAlignmentStepLookup
    {
        void Add(int stepId, AlignmentStepData data);
        bool IsAlignmentStep(int stepId);
        bool IsIntroStep(int stepId);
        int Count { get; }
        bool Any();
        /// <summary>
        /// The sequence-to-alignment-step and step-to-sequence links are registered by separate
        /// calls, so each direction needs its own call.
        /// </summary>
        void AddSequenceToAlignmentStepReference(int sequenceId, int stepId);
        void AddStepToSequenceReference(int stepId, int sequenceId);
        void AddIntroStepReference(int stepId);
        void AddTrackableForId(System.Guid id, IScopeTrackable scopeTrackable);
        bool TryGetAlignmentDataForSequence(int sequenceId, out AlignmentStepData data);
        bool TryGetAlignmentDataForStep(int stepId, out AlignmentStepData data);
        bool TryGetAlignmentStepId(int stepId, out int alignmentStepId);
        bool TryGetTrackablesForStep(int stepId, out IEnumerable<IScopeTrackable> scopeTrackables);
        bool TryGetTrackableForId(System.Guid id, out IScopeTrackable trackable);
        void Clear();
    }
}
