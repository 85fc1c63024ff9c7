/*
 * Maps steps to their alignment data and to trackable objects. Alignment data is stored per
 * alignment step, and other steps reach it indirectly: a step maps to its sequence, and the
 * sequence maps to its alignment step. Trackables are stored by Guid, and the tracker ids in an
 * alignment step's data are resolved to them lazily. Each Add method overwrites an earlier value
 * for the same key, and Clear empties every table.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Scope
{
    /// <summary>
    /// Equality treats trackerIds as a set: order and duplicates are ignored and a null list counts
    /// as empty, so default(AlignmentStepData) equals Invalid.
    /// </summary>
    public struct AlignmentStepData : IEquatable<AlignmentStepData>
    {
        public IEnumerable<Guid> trackerIds;
        public bool activeTracking;

        public static AlignmentStepData Invalid => new AlignmentStepData { trackerIds = Enumerable.Empty<Guid>(), activeTracking = false };

        public override bool Equals(object obj)
        {
            if (obj is AlignmentStepData)
            {
                var other = (AlignmentStepData)obj;
                return Equals(other);
            }
            else
            {
                return false;
            }
        }

        public bool Equals(AlignmentStepData d)
        {
            var a = trackerIds ?? Enumerable.Empty<Guid>();
            var b = d.trackerIds ?? Enumerable.Empty<Guid>();
            return activeTracking == d.activeTracking
                && new HashSet<Guid>(a).SetEquals(b);
        }

        public override int GetHashCode()
        {
            // https://stackoverflow.com/questions/263400/what-is-the-best-algorithm-for-an-overridden-system-object-gethashcode
            unchecked
            {
                var hash = 17;
                hash = hash * 23 + this.activeTracking.GetHashCode();
                // Ids are sorted before mixing so the hash does not depend on enumeration order;
                // for instance [b, a] and [a, b] give the same value.
                foreach (var id in (trackerIds ?? Enumerable.Empty<Guid>()).OrderBy((id) => id))
                {
                    hash = hash * 23 + id.GetHashCode();
                }
                return hash;
            }
        }

        public static bool operator ==(AlignmentStepData lhs, AlignmentStepData rhs)
        {
            return lhs.Equals(rhs);
        }
        public static bool operator !=(AlignmentStepData lhs, AlignmentStepData rhs)
        {
            return !(lhs == rhs);
        }
    }

    public class AlignmentStepLookup: IAlignmentStepLookup
    {
        public void Add(int stepId, AlignmentStepData data)
        {
            this.stepToAlignmentStepData[stepId] = data;
        }
        public bool IsAlignmentStep(int stepId)
        {
            return this.stepToAlignmentStepData.ContainsKey(stepId);
        }

        public bool IsIntroStep(int stepId)
        {
            return this.introSteps.Contains(stepId);
        }

        public int Count => this.stepToAlignmentStepData.Count;

        public bool Any()
        {
            return this.Count > 0;
        }

        public void AddSequenceToAlignmentStepReference(int sequenceId, int stepId)
        {
            this.sequenceToAlignmentStep[sequenceId] = stepId;
        }

        public bool TryGetAlignmentDataForSequence(int sequenceId, out AlignmentStepData data)
        {
            data = default(AlignmentStepData);
            // data is assigned up front because a failed first lookup short-circuits and would
            // leave the out parameter unset; when either lookup fails the caller gets the default
            // value.
            return this.sequenceToAlignmentStep.TryGetValue(sequenceId, out int stepId)
                && this.stepToAlignmentStepData.TryGetValue(stepId, out data);
        }

        public void AddStepToSequenceReference(int stepId, int sequenceId)
        {
            this.stepToSequence[stepId] = sequenceId;
        }

        public bool TryGetAlignmentDataForStep(int stepId, out AlignmentStepData data)
        {
            int alignSeqId;
            // && binds tighter than ||, so this reads as: the step's own data, or else step to
            // sequence to alignment step to data. Example: step 7 in sequence 3, whose alignment
            // step is 2, returns step 2's data.
            return this.stepToAlignmentStepData.TryGetValue(stepId, out data)
                || this.TryGetAlignmentStepId(stepId, out alignSeqId)
                && this.stepToAlignmentStepData.TryGetValue(alignSeqId, out data);
        }

        public bool TryGetAlignmentStepId(int stepId, out int alignmentStepId)
        {
            // Stays -1 only when the step has no sequence; if the sequence has no alignment step,
            // TryGetValue resets it to 0.
            alignmentStepId = -1;

            return
                this.stepToSequence.TryGetValue(stepId, out int sequenceId)
                && this.sequenceToAlignmentStep.TryGetValue(sequenceId, out alignmentStepId);
        }

        public void AddIntroStepReference(int stepId)
        {
            this.introSteps.Add(stepId);
        }

        public void AddTrackableForId(Guid id, IScopeTrackable scopeTrackable)
        {
            this.idToTrackable[id] = scopeTrackable;
        }

        public bool TryGetTrackableForId(Guid id, out IScopeTrackable trackable)
        {
            return this.idToTrackable.TryGetValue(id, out trackable);
        }

        public bool TryGetTrackablesForStep(int stepId, out IEnumerable<IScopeTrackable> scopeTrackables)
        {
            AlignmentStepData alignStepData;

            if (this.TryGetAlignmentDataForStep(stepId, out alignStepData))
            {
                // The returned sequence is lazy, so tracker ids are resolved against idToTrackable
                // when the caller enumerates it, not now; true is returned even if none resolve.
                scopeTrackables = this.GetTrackablesForTrackerIds(alignStepData.trackerIds);
                return true;
            }
            else
            {
                scopeTrackables = null;
                return false;
            }

        }

        /// <summary>
        /// Ids with no registered trackable are skipped and logged, and the logging repeats on
        /// every enumeration.
        /// </summary>
        private IEnumerable<IScopeTrackable> GetTrackablesForTrackerIds(IEnumerable<Guid> trackerIds)
        {
            foreach (var trackerId in trackerIds)
            {
                if (this.idToTrackable.TryGetValue(trackerId, out var trackable))
                {
                    yield return trackable;
                }
                else
                {
                    Debug.LogException(new Exception($"Failed to load trackable with id {trackerId} for alignment step"));
                }
            }
        }

        public void Clear()
        {
            this.stepToAlignmentStepData.Clear();
            this.sequenceToAlignmentStep.Clear();
            this.stepToSequence.Clear();
            this.idToTrackable.Clear();
            this.introSteps.Clear();
        }
        /// <summary>
        /// Holds data only for alignment steps themselves; IsAlignmentStep and Count are based on
        /// this table alone.
        /// </summary>
        private readonly Dictionary<int, AlignmentStepData> stepToAlignmentStepData = new Dictionary<int, AlignmentStepData>();
        /// <summary>
        /// Together with stepToSequence this gives the indirect route from any step to its
        /// alignment step.
        /// </summary>
        private readonly Dictionary<int, int> sequenceToAlignmentStep = new Dictionary<int, int>();
        private readonly Dictionary<int, int> stepToSequence = new Dictionary<int, int>();
        private readonly Dictionary<Guid, IScopeTrackable> idToTrackable = new Dictionary<Guid, IScopeTrackable>();
        private readonly HashSet<int> introSteps = new HashSet<int>();
    }
}
