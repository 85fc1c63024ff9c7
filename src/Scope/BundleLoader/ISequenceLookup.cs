/*
 * Maps serialized sequence Guids to runtime sequences registered with their data, and exposes the
 * start sequence.
 */
using System;

namespace Scope.BundleLoader
{
    public interface ISequenceLookup
    {
        void Add(SequenceData sequenceData, ISequence sequence);
        bool TryGetScopeFlowSequence(Guid serializedSequenceID, out ISequence sequence);
        public ISequence StartSequence { get; }
    }
}
