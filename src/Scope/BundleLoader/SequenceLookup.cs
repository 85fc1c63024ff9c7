using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Scope.BundleLoader
{
    /// <summary>
    /// Opt-in means only members marked with JsonProperty are read. Id and NextSequenceId are
    /// filled in afterwards by SequenceDataDeserializer.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class SequenceData
    {
        public const string NAME_KEY = "name";
        public const string NEXT_KEY = "next";
        public const string REVERSED_KEY = "reversed";
        public const string TRACKERS_STEP_KEY = "trackersStep";

        /// <summary>
        /// ID for this sequence. Read from the extension file.
        /// </summary>
        public Guid Id { get; set; }

        /// <summary>
        /// Optional ID for the sequence that this sequence goes to.
        /// If valid, will go to that sequence by default after finishing this sequence.
        /// </summary>
        public Guid? NextSequenceId { get; set; }

        /// <summary>
        /// String representation of the next sequence ID. Used for parsing.
        /// </summary>
        [JsonProperty(NEXT_KEY)]
        public string NextSequenceIdValue { get; set; }

        /// <summary>
        /// Name of this sequence. Read from the extension file.
        /// </summary>
        [JsonProperty(NAME_KEY)]
        public string Name { get; set; }

        /// <summary>
        /// If true, the sequence steps will be played in reverse order.
        /// Read from the extension file.
        /// </summary>
        [JsonProperty(REVERSED_KEY)]
        public bool Reversed { get; set; }

        /// <summary>
        /// ID of the tracker set for the sequence.
        /// Given only for tracker sequences.
        /// </summary>
        [JsonProperty(TRACKERS_STEP_KEY)]
        public Guid TrackersStep { get; set; } = Guid.Empty;
    }

    /// <summary>
    /// A struct containing deserialization info for all sequences, steps, and initial sequences.
    /// </summary>
    public struct SequenceExtensionData
    {
        /// <summary>
        /// All of the fully deserialized sequences for this project.
        /// </summary>
        public List<SequenceData> Sequences { get; set; }

        /// <summary>
        /// All of the fully deserialized steps for this project.
        /// </summary>
        public List<StepData> Steps { get; set; }

        /// <summary>
        /// ID of the initial sequence, if there is one.
        /// </summary>
        public Guid? InitialSequenceId { get; set; }
    }

    public class SequenceDataDeserializer : ISequenceDataDeserializer
    {
        public const string SEQUENCES_KEY = "sequences";
        public const string STEPS_KEY = "steps";
        public const string INITIAL_SEQUENCE_KEY = "initialSequence";

        /// <summary>
        /// Sequences and Steps are always non-null lists here, even when their keys are absent.
        /// InitialSequenceId stays null unless the key exists.
        /// </summary>
        public SequenceExtensionData DeserializeSequences(JToken sequenceExt)
        {
            var output = new SequenceExtensionData
            {
                Sequences = new List<SequenceData>(),
                Steps = new List<StepData>()
            };

            var sequencesExt = sequenceExt[SEQUENCES_KEY];
            if (sequencesExt != null)
            {
                // Entries are expected as properties of an object, keyed by GUID. A JSON array
                // here fails the JProperty cast.
                foreach (JProperty sequenceJToken in sequencesExt)
                {
                    var sequenceData = sequenceJToken.Value.ToObject<SequenceData>();
                    // A sequence whose key is not a GUID is logged but still added, with Id left
                    // as Guid.Empty.
                    if (Guid.TryParse(sequenceJToken.Name, out var sequenceID))
                    {
                        sequenceData.Id = sequenceID;
                    }
                    else
                    {
                        Debug.LogError($"Failed to parse sequence ID for sequence {sequenceJToken}");
                    }

                    // A missing, null or malformed "next" value all mean no next sequence.
                    if (Guid.TryParse(sequenceData.NextSequenceIdValue, out var nextSequenceID))
                    {
                        sequenceData.NextSequenceId = nextSequenceID;
                    }
                    else
                    {
                        sequenceData.NextSequenceId = null;
                    }

                    output.Sequences.Add(sequenceData);
                }
            }

            var stepsExt = sequenceExt[STEPS_KEY];
            if (stepsExt != null)
            {
                foreach (JProperty stepJToken in stepsExt)
                {
                    // A step whose key is not a GUID is logged but still added, with Id left at
                    // its default.
                    var stepData = stepJToken.Value.ToObject<StepData>();
                    if (Guid.TryParse(stepJToken.Name, out var stepID))
                    {
                        stepData.Id = stepID;
                    }
                    else
                    {
                        Debug.LogError($"Failed to parse step ID for step {stepJToken}");
                    }

                    // An unparsable parent Id only logs here. ScopeSDKBuilder then finds no
                    // matching sequence and drops the step.
                    if (Guid.TryParse(stepData.ParentSequenceIdValue, out var parentSequenceID))
                    {
                        stepData.ParentSequenceId = parentSequenceID;
                    }
                    else
                    {
                        Debug.LogError($"Failed to parse Parent Sequence Id for step {stepJToken}");
                    }

                    output.Steps.Add(stepData);
                }
            }

            var initialSequenceIdExt = sequenceExt[INITIAL_SEQUENCE_KEY];
            if (initialSequenceIdExt != null)
            {
                var initSequenceIDString = initialSequenceIdExt.Value<string>();
                // Unlike the other Ids, a malformed or null initial sequence value throws here
                // instead of being logged.
                output.InitialSequenceId = new Guid(initSequenceIDString);
            }

            return output;
        }
    }

    /// <summary>
    /// Maintains a reference between a Scope Flow sequence and a serialized sequence so that more info from the
    /// serialized sequence can be retrieved for both runtime configuration and potential resource deserialization.
    /// </summary>
    public class SequenceLookup : ISequenceLookup
    {
        /// <summary>
        /// Lookup between serialized sequence IDs and an instance of the Sequence in the ScopeFlow DAG.
        /// Allows parsing of additional data from the extension that didn't exist in the base flow.
        /// </summary>
        private readonly Dictionary<Guid, ISequence> scopeFlowSequenceLookup = new Dictionary<Guid, ISequence>();

        /// <summary>
        /// Establishes a direct association between a SequenceData and a ScopeFlow Sequence.
        /// </summary>
        /// <param name="sequenceData">serialized sequence data</param>
        /// <param name="sequence">scope flow sequence that was built from the serialized data</param>
        public void Add(SequenceData sequenceData, ISequence sequence)
        {
            // Dictionary.Add throws on a duplicate Id, so each serialized sequence can be
            // registered only once.
            scopeFlowSequenceLookup.Add(sequenceData.Id, sequence);
        }

        /// <summary>
        /// Provided a serialized sequence ID, attempts to find the matching sequence in the built ScopeFlow
        /// </summary>
        /// <param name="serializedSequenceID">id of the serialized sequence</param>
        /// <param name="sequence">scope flow sequence that was built from the serialized data if it was found</param>
        /// <returns>true if the scope flow version of the serialized sequence was found</returns>
        public bool TryGetScopeFlowSequence(Guid serializedSequenceID, out ISequence sequence)
        {
            return scopeFlowSequenceLookup.TryGetValue(serializedSequenceID, out sequence);
        }

        /// <summary>
        /// Returns the ScopeFlow sequence for the serialized start sequence
        /// </summary>
        public ISequence StartSequence =>
            scopeFlowSequenceLookup.Values.First(s => s.ID == ((IStepProvider)s.ScopeFlow).StartStep.Sequence.ID);
    }
}
