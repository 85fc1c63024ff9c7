/*
 * A sequence is a node in a flow graph: an ordered list of steps plus named edges to other
 * sequences, where the empty name is the default edge. NextStep walks the steps, and Next follows
 * an edge. After Unity deserializes a sequence, each step gets its back-reference to the sequence
 * again. For WorkLink publishing, edges become indexes into the flow's sequence list before
 * serializing and are rebuilt from those indexes after deserializing. New ids come from NewID as
 * the highest existing id plus one.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Newtonsoft.Json;
using Scope.Publishing;
using UnityEngine;

namespace Scope
{
  [Serializable]
  public class Sequence : ISerializationCallbackReceiver, IWorkLinkPublishBehaviour<ScopeFlow>, ISequence
  {
    [Serializable]
    public class SequenceDictionary : SerializableDictionary<string, Sequence>
    {
    }

    [WorkLinkPublish]
    [SerializeField]
    private List<Step> sequenceSteps = new List<Step> { };

    [WorkLinkPublish]
    [field: SerializeField]
    public string _name { get; set; }

    [SerializeField]
    private SequenceDictionary sequenceLinks = new SequenceDictionary();

    [WorkLinkPublish]
    [SerializeField]
    private int id;

    /// <summary>
    /// Not serialized, so the getter below resolves it lazily when nothing has assigned it.
    /// </summary>
    private ScopeFlow _scopeFlow = null;

    /// <summary>
    /// The published form of sequenceLinks: each edge name maps to its destination's index in the
    /// flow's Sequences list.
    /// </summary>
    [WorkLinkPublish]
    Dictionary<string, int> sequenceLinks_byIndex = new Dictionary<string, int>();

    #region Unity Serialization Methods
    public void OnBeforeSerialize()
    {
    }

    public void OnAfterDeserialize()
    {
      // The Step.Sequence back-reference is a plain property that Unity does not serialize, so it
      // must be restored here; null entries are skipped.
      foreach (var step in sequenceSteps)
      {
        if (step != null)
        {
          step.Sequence = this;
        }
      }
    }
    #endregion

    void IWorkLinkPublishBehaviour<ScopeFlow>.BeforeWorkLinkSerialize(ScopeFlow scopeFlowContext)
    {
      // Rebuilt from scratch on each publish, so the index map always reflects the current links;
      // a destination missing from the list is stored as -1 by IndexOf.
      sequenceLinks_byIndex.Clear();
      foreach (var kvp in sequenceLinks)
      {
        sequenceLinks_byIndex.Add(kvp.Key, ScopeFlow.Sequences.IndexOf(kvp.Value));
      }
    }
    void IWorkLinkPublishBehaviour<ScopeFlow>.AfterWorkLinkSerialize()
    {
    }
    void IWorkLinkPublishBehaviour<ScopeFlow>.AfterWorkLinkDeserialize(ScopeFlow scopeFlow)
    {
      // The flow must already hold every sequence in its published order before this runs, because
      // each stored index is looked up in scopeFlow.Sequences; an index past the end throws.
      ScopeFlow = scopeFlow;
      sequenceLinks.Clear();
      foreach(var kvp in sequenceLinks_byIndex)
      {
        // -1 (a destination that was missing from the list) comes back as a link to nowhere.
        sequenceLinks.Add(kvp.Key, kvp.Value < 0 ? null : scopeFlow.Sequences[kvp.Value]);
      }
    }

    #region Public Properties

    public ReadOnlyCollection<Step> SequenceSteps => sequenceSteps.AsReadOnly();

    IReadOnlyList<IStep> ISequence.SequenceSteps => SequenceSteps.ToList<IStep>().AsReadOnly();

    public ScopeFlow ScopeFlow
    {
      get
      {
        // This falls back to the SDK's global flow only while nothing is set; once found it is
        // cached, and it stays null if there is no SDK.
        if (_scopeFlow == null && ScopeSDK.sdk != null)
          _scopeFlow = ScopeSDK.sdk.scopeFlow;
        return _scopeFlow;
      }
      set => _scopeFlow = value;
    }

    IScopeFlow ISequence.ScopeFlow => ScopeFlow;

    #endregion

    public int ID { get => id; set => id = value; }

    public string Name { get => _name; set => _name = value; }

    public SequenceDictionary SequenceLinks { get => sequenceLinks; set => sequenceLinks = value; }

    ISequence ISequence.DefaultLink => DefaultLink;

    public Sequence DefaultLink
    {
      get
      {
        // TryGetValue leaves s null when no default edge exists.
        SequenceLinks.TryGetValue("", out var s);
        return s;
      }

      set
      {
        if (SequenceLinks.ContainsKey(""))
        {
          SequenceLinks[""] = value;
        }
        else
        {
          SequenceLinks.Add("", value);
        }
      }
    }

    public void SetDefaultLink(ISequence newDefaultLink)
    {
      // A non-Sequence value is logged as an exception instead of being thrown, and the current
      // link stays as it was.
      if (newDefaultLink is Sequence seq)
      {
        DefaultLink = seq;
      }
      else
      {
        Debug.LogException(new InvalidOperationException(string.Format("[{0}] -- {1} Tried to set {2} that is not of type {3}", nameof(Sequence), nameof(SetDefaultLink), nameof(DefaultLink), typeof(Sequence))));
      }
    }

    public List<string> AllEdgeNames { get => new List<string>(SequenceLinks.Keys); }

    public IEnumerable<Sequence> Destinations => SequenceLinks.Values;

    public void RemoveDestination(Sequence dest)
    {
      // ToArray takes a snapshot so that entries can be removed while looping; every edge that
      // points to dest is removed, not just the first.
      foreach (var kvP in SequenceLinks.ToArray())
      {
        if (kvP.Value == dest)
        {
          SequenceLinks.Remove(kvP.Key);
        }
      }
    }

    public ISequence Next(string linkName = "")
    {
      // An unknown edge name gives null. With the default "", this returns DefaultLink.
      SequenceLinks.TryGetValue(linkName, out var s);
      return s;
    }

    public Step NextStep(IStep relativeStep = null)
    {
      if (SequenceSteps.Count == 0) { return null; }
      else if (relativeStep == null) { return SequenceSteps.First(); }
      else
      {
        // For three steps, a step at index 0 returns index 1 and one at index 2 returns null; a
        // lookup result of -1 passes the check and returns the first step.
        int relativeStepIndex = SequenceSteps.IndexOf(relativeStep);
        if (relativeStepIndex >= SequenceSteps.Count - 1) { return null; }
        else { return SequenceSteps[++relativeStepIndex]; }
      }
    }

    public IEnumerable<string> Edges() => SequenceLinks.Keys;

    public void SetNextAction(string edgeName, Sequence destination)
    {
      // Any existing destination for this edge name is replaced.
      ClearEdge(edgeName);
      SequenceLinks[edgeName] = destination;
    }

    public void ClearEdge(string edgeName)
    {
      if(SequenceLinks.ContainsKey(edgeName)) { SequenceLinks.Remove(edgeName); }
    }

    public void AddStep(Step step)
    {
      sequenceSteps.Add(step);
      step.Sequence = this;
    }

    public void AddSteps(IEnumerable<Step> steps) => sequenceSteps.AddRange(steps);

    public void InsertStep(int index, Step step) => sequenceSteps.Insert(index, step);

    public void InsertSteps(int index, IEnumerable<Step> steps) => sequenceSteps.InsertRange(index, steps);

    public void ClearSteps() => sequenceSteps.Clear();

    public int RemoveSteps(Predicate<Step> match)
    {
      int numRemoved = 0;

      // Walking backwards means that a removal never shifts an index the loop has yet to visit.
      for (int i = sequenceSteps.Count - 1; i >= 0; i--)
      {
        Step item = sequenceSteps[i];
        if (match.Invoke(item))
        {
          numRemoved++;
          sequenceSteps.Remove(item);
        }
      }

      return numRemoved;
    }

    public void RemoveStep(Step step) => sequenceSteps.Remove(step);

    public void ForEachStep(Action<Step> action) => sequenceSteps.ForEach(action);

    /// <summary>
    /// Create a new instance of a Sequence.
    ///
    /// Can specify whether to add or not to the parent.
    /// </summary>
    /// <param name="scopeFlow"></param>
    /// <param name="addToParent"></param>
    /// <returns></returns>
    public static Sequence Create(ScopeFlow scopeFlow, bool addToParent = true)
    {
      // The id is worked out before the sequence is added, so NewID only sees sequences already in
      // the flow; with addToParent false, repeated calls give the same id.
      Sequence newSequence = new Sequence()
      {
        ScopeFlow = scopeFlow,
        id = Sequence.NewID(scopeFlow)
      };

      if (addToParent)
        scopeFlow.Sequences.Add(newSequence);

      return newSequence;
    }

    /// <summary>
    /// Get a new unique sequence id for this flow.
    /// </summary>
    /// <returns></returns>
    public static int NewID(ScopeFlow scopeFlow) => scopeFlow.Sequences.Select(a => a.id).DefaultIfEmpty().Max() + 1;
  }
}
