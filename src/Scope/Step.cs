using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using Scope.Publishing;
using Scope.UI;
using UnityEngine;

namespace Scope
{
  [Serializable]
  public class Step : ISerializationCallbackReceiver, IStep
  {
    public const string STEP_TYPE_PROPERTY_KEY = "StepType";

    public static readonly string JSON_IDENTIFIER = "json";

    private const char VARIABLE_PREFIX = '{';

    /// <summary>
    /// Matches a trailing bracketed suffix such as " (02)" or " (copy 2)" so it can be stripped
    /// from the name.
    /// </summary>
    private static readonly Regex NameNormalierRegex = new Regex(" \\([A-Za-z 0-9 ]{0,}\\)$");

    [Serializable]
    [WorkLinkPublishIncludeSuperClass]
    public class PropertiesDictionary : SerializableDictionary<string, string>
    {
    }

    public IStepUI StepUI { get; } = new StepUI();

    [WorkLinkPublish]
    [SerializeField]
    private int id;

    [WorkLinkPublish]
    [field: SerializeField]
    public string _name { get; set; }

    [WorkLinkPublish]
    [SerializeField]
    private List<Group> groups = new List<Group> { };

    [WorkLinkPublish]
    [SerializeField]
    private PropertiesDictionary properties = new PropertiesDictionary();

    [WorkLinkPublish]
    [SerializeField]
    private float duration = 5f;

    private IVisibilityManager visibilityManager;

    // Scratchpad properties for this step

    #region Activation/Animation management members

    // List of callout models in this step.  Cached at the step level because calculated several times a frame
    private List<CalloutViewModel> cachedCallouts;
    // List of asset's billboards. Cached at the step level because calculated several times a frame.
    // And in turn we cache the computed Billboard values.
    private List<Billboard> billboards;
    private readonly HashSet<ScopeAsset> AnimatedScopeAssets = new HashSet<ScopeAsset>();
    private readonly List<ScopeAnimation> Animations = new List<ScopeAnimation>();

    #endregion

    // List of assets, in breadth first order
    private List<ScopeAsset> breadthFirstScopeAssets;

    // Set to Time.time when Activate is called.
    public float StartTime { get; set; }

    private readonly List<StepConditional> Conditionals = new List<StepConditional>();

    public ISequence Sequence { get; set; }

    public static string CaclulateFullStepName(ISequence sequence, string stepName) => $"{sequence?.Name ?? string.Empty};{stepName}";

    public GameObject SceneRoot { get; set; }

    public int ID { get => id; set => id = value; }

    public PropertiesDictionary Properties { get => properties; set => properties = value; }

    public float Duration { get => duration; set => duration = value; }

    #region Unity Serialization Methods
    public void OnBeforeSerialize()
    {
    }

    public void OnAfterDeserialize()
    {
    }
    #endregion

    public void Initialize(IVisibilityManager visibilityManager)
      => this.visibilityManager = visibilityManager ?? throw new ArgumentNullException(nameof(visibilityManager));

    public static Step Create(ISequence sequence, bool addToParent = true)
    {
      Step newStep = new Step()
      {
        id = Step.NewID(sequence.ScopeFlow),
        Sequence = sequence,
      };

      // Only the last untitled step is asked for a name; NextSequentialName then counts name
      // clashes across the whole flow.
      var untitledSteps = sequence.SequenceSteps.Where(s => s.Name.StartsWith("Untitled"));

      if (untitledSteps.Any())
      {
        newStep.Name = untitledSteps.Last().NextSequentialName();
      }
      else
      {
        newStep.Name = "Untitled";
      }

      if (addToParent)
        sequence.AddStep(newStep);
      return newStep;
    }

    /// <summary>
    /// Get a new unique ID for this flow.
    /// </summary>
    /// <returns></returns>
    public static int NewID(IScopeFlow scopeFlow) => scopeFlow.Sequences.SelectMany(a => a.SequenceSteps).Select(b => b.ID).DefaultIfEmpty().Max() + 1;

    /// <summary>
    /// Groups for this step.  Each group is created with its settings in the UI, but then its
    /// activation and animation system changes all the values in the group.  When it is de-activated,
    /// all of its channel values are restored to their original settings so that the next time
    /// the activate is called, their initial values are correct.
    /// </summary>
    public ReadOnlyCollection<Group> Groups => groups.AsReadOnly();

    /// <summary>
    /// Returns an empty list rather than null when there is no checklist module.
    /// </summary>
    public IReadOnlyList<IChecklistItem> ChecklistItems => Checklist is IChecklist checklist ? checklist.Items : new List<IChecklistItem>(0);

    public IChecklist Checklist
    {
      get
      {
        if (ScopeSDK.sdk?.ChecklistModule == null)
        {
          return null;
        }

        return ScopeSDK.sdk.ChecklistModule.ChecklistForStep(this);
      }
    }

    /// <summary>
    /// List of callout models used in this step
    /// Exists at the step level because it is accessed frequently.  The list will be dumped
    /// if this step is not active.
    /// </summary>
    public IReadOnlyList<CalloutViewModel> Callouts
    {
      get
      {
        if (cachedCallouts == null)
        {
          // Get all BaseCalloutView's under this scene root instance.
          // Callout GameObjects need to be children of the provided scene root.
          if (SceneRoot != null)
          {
            // Inactive children are included, so callouts that are currently hidden are still
            // found.
            cachedCallouts = SceneRoot.GetComponentsInChildren<BaseCalloutView>(true).Select(v => v.Model).ToList();
          }
          else
          {
            // For backwards compatibility, if not SceneRoot has been provided find all BaseCalloutView's in the entire scene hierarchy.
            cachedCallouts = BaseCalloutView.FindAll().Select(v => v.Model).ToList();
          }
        }
        return cachedCallouts.AsReadOnly();
      }
    }

    private List<Billboard> Billboards
    {
      get
      {
        if (billboards == null)
        {
          // Find all the billboards .. same rules
          billboards = BreadthFirstScopeAssets.Select(sa => sa.GetComponent<Billboard>()).Where(b => b != null).ToList();
        }
        return billboards;
      }
    }

    /// <summary>
    /// Get all scope assets in the step in breadth first order.. ex: parents before children
    /// This is called often in a frame, so it's cached in the step instance,
    /// and can be dumped via ClearAssetCaches if not active.
    /// This list includes child scope assets that are regularly disabled.
    /// </summary>
    private List<ScopeAsset> BreadthFirstScopeAssets
    {
      get
      {
        if (breadthFirstScopeAssets == null)
        {
          // scene root might be null if we are browsing assets in a layer (not in step context)
          if (SceneRoot != null)
          {
            breadthFirstScopeAssets = Util.FindObjectsBreadthFirst<ScopeAsset>(SceneRoot).ToList();
          }
          else
          {
            breadthFirstScopeAssets = Util.FindObjectsBreadthFirst<ScopeAsset>(true).ToList();
          }
        }
        return breadthFirstScopeAssets;
      }
    }

    // Animations cache the correct values for all channels in its step.  These
    // can change under the following scenarios.
    // 1.) in editor when a value is changed while the animation is not active
    // 2.) at run time via controller interface
    //
    // In either case, the animator will need to dump its cache so that it can recalculate the
    // active values for its channels
    public void ClearAssetCaches()
    {
      cachedCallouts = null;
      billboards = null;
      breadthFirstScopeAssets = null;
    }

    public void AddGroup(Group group)
      => groups.Add(group);

    public string NormalizedName
        => NameNormalierRegex.Replace(Name, ""); // Gets rid of any (number) at the end of a name

    public string FullStepName => CaclulateFullStepName(this.Sequence, this.Name);

    public string Name { get => _name; set => _name = value; }

    void OnVisibilityRefreshRequested()
    {
      SetVisibility(ScopeSDK.sdk.Modality);
    }

    void SetVisibility(Modality mode)
    {
      if (visibilityManager == null)
      {
        throw new InvalidOperationException($"Must call {nameof(Initialize)} before SetVisibility");
      }

      visibilityManager.SetVisibilityAndModality(mode);
    }

    private void InitializeBindings()
    {
      foreach (var binding in ScopeSDK.sdk.PropertyBindings)
      {
        if (binding.enabled)
        {
          binding.Initialize();
        }
      }
    }

    public void Activate()
    {
      // Hide UI Buttons
      ScopeSDK.sdk.UIVisibilityController?.Refresh(this);

      // activate only the callout associated with this step
      ScopeSDK.sdk.CalloutStepManager?.UpdateForStep(this);

      InitializeBindings();
      StartTime = Time.time;
      // Effects and overrides from a previous activation are cleared first so the group visibility
      // applied below starts from base values.
      ClearAnimationEffects(this.BreadthFirstScopeAssets);
      visibilityManager.ClearVisibilityOverrides(BreadthFirstScopeAssets, VisibilityOverrideSource.Animation);
      visibilityManager.ClearCustomMaterialOverrides(BreadthFirstScopeAssets, VisibilityOverrideSource.Animation);
      ClearCalloutAnimationOverrides(Callouts);

      // Activate after the animations to allow override
      visibilityManager.Activate(groups, BreadthFirstScopeAssets);

      foreach (var group in Groups)
      {
        foreach (var channel in group.Channels)
        {
          channel.Activate();
        }
      }

      // Unsubscribing before subscribing keeps repeated activation from stacking duplicate
      // handlers.
      ScopeSDK.sdk.ARManager.OnTrackingFound -= SetVisibility;
      ScopeSDK.sdk.ARManager.OnTrackingFound += SetVisibility;
      ScopeSDK.sdk.ARManager.VisibilityRefreshRequested -= OnVisibilityRefreshRequested;
      ScopeSDK.sdk.ARManager.VisibilityRefreshRequested += OnVisibilityRefreshRequested;
      visibilityManager.SetVisibilityAndModality(ScopeSDK.sdk.Modality);
      // Auto play audio if audio exists
      PlayAudio();

      // Fire off animations
      ActivateAnimations();

      ActivateConditionalVariables();
    }

    private void ActivateAnimations()
    {
      AnimatedScopeAssets.Clear();
      Animations.Clear();
      foreach (var anim in AnimationSorter(Groups))
      {
        anim.Activate();
        Animations.Add(anim);
        // Only these assets are reset each frame in Animate, so an asset must be recorded here to
        // be cleared before re-animating.
        AnimatedScopeAssets.Add(anim.channel.scopeAsset);
      }
    }

    public delegate IEnumerable<ScopeAnimation> AnimationSortAlgorithm(ReadOnlyCollection<Group> groups);

    public AnimationSortAlgorithm AnimationSorter = C1AnimationSort;

    public static IEnumerable<ScopeAnimation> C1AnimationSort(ReadOnlyCollection<Group> groups)
    {
      Dictionary<ScopeAsset, IEnumerable<ScopeAnimation>> Animations = new Dictionary<ScopeAsset, IEnumerable<ScopeAnimation>>();

      // First, collect the animations for each scope asset, with their sorting in a list
      foreach (var group in groups)
      {
        foreach (var c in group.Channels)
        {
          if (!Animations.ContainsKey(c.scopeAsset))
          {
            // First one ... set its list
            Animations.Add(c.scopeAsset, new List<ScopeAnimation>(c.Animations));
          }
          else
          {
            // Concat is lazy; the chain is materialized by the sort below before use.
            Animations[c.scopeAsset] = Animations[c.scopeAsset].Concat(c.Animations);
          }
        }
      }
      // Now go through each scope asset's list, and sort it
      // That deptermines the order in which animations (per asset) are applied to a scope asset
      foreach (var key in new List<ScopeAsset>(Animations.Keys))
      {
        Animations[key] = StableSortAnimations(Animations[key]);
      }

      // Finally, sort the scopeAssets, so that the ones highest in the tree are applied to the scope first
      var allAnimations = new List<ScopeAnimation>();
      // Parents are applied before children; within an asset, animations keep their priority then
      // start-time order.
      foreach (var sa in StableSortAssets(Animations.Keys))
      {
        allAnimations.AddRange(Animations[sa]);
      }

      return allAnimations;
    }

    public static IEnumerable<ScopeAnimation> C2AnimationSort(ReadOnlyCollection<Group> groups)
    {
      var allAnims = new List<(ScopeAnimation, int, int)>();
      for (int i = 0; i < groups.Count; i++)
      {
        var group = groups[i];
        for (int j = 0; j < group.Channels.Count; j++)
        {
          foreach (var anim in group.Channels[j].Animations)
          {
            allAnims.Add((anim, i, j));
          }
        }
      }

      // Unlike C1, this orders globally by priority and start time, with group then channel index
      // as tie-breakers, ignoring asset depth.
      return allAnims.OrderBy(x => x.Item1.Priority).ThenBy(x => x.Item1.StartTime).ThenBy(x => x.Item2).ThenBy(x => x.Item3).Select(x => x.Item1);
    }

    public void ClearAnimationEffects(IEnumerable<ScopeAsset> assets)
    {
      foreach (var asset in assets)
      {
        asset.ClearAnimationEffects();
      }
    }

    private void ClearCalloutAnimationOverrides(IEnumerable<CalloutViewModel> callouts)
    {
      foreach (var callout in callouts)
      {
        callout.AnimationVisibilityOverride = null;
      }
    }

    /// <summary>
    /// Sorts by parent count, so that assets higher in the tree come first.
    /// </summary>
    /// <param name="assets"></param>
    /// <returns></returns>
    public static IOrderedEnumerable<ScopeAsset> StableSortAssets(IEnumerable<ScopeAsset> assets) => assets.OrderBy(a => a.ParentCount);

    /// <summary>
    /// Sorts first by Priority, and then by 'StartTime'.
    /// These should stay in lockstep with the animation pane's grouping, as a user setting
    /// animations to overlap trunk should animate first.
    /// </summary>
    /// <param name="animations"></param>
    /// <returns></returns>
    public static IOrderedEnumerable<ScopeAnimation> StableSortAnimations(IEnumerable<ScopeAnimation> animations)
      => animations.OrderBy(a => a.Priority).ThenBy(a => a.StartTime);

    /// <summary>
    /// Animate every 'Animation' attached to a ScopeAsset associated with this step.
    /// This method takes the timing into account if the step is looping.
    /// </summary>
    public void Animate() => this.Animate((Time.time - this.StartTime) % this.Duration);

    /// <summary>
    /// Animates the timeline to the provided 'time' value.
    /// </summary>
    /// <param name="time">What point on the timeline to animate to.</param>
    public void Animate(float time)
    {
      // Effects are cleared before every frame so animations compose from base values instead of
      // piling on last frame's result.
      ClearAnimationEffects(AnimatedScopeAssets);
      foreach (var anim in Animations)
      {
        anim.Animate(time);
      }
      foreach (var bb in Billboards)
      {
        if (bb.isActiveAndEnabled)
        {
          bb.ApplyBillboard();
        }
      }
    }

    /// <summary>
    /// Get the string value of the step type property for this step.
    /// </summary>
    public string GetProperty(string type)
    {
      properties.TryGetValue(type, out var json);

      // A missing key gives an empty string, not null.
      if (json == null)
      {
        return string.Empty;
      }

      // if it's a json CHECKLIST_TITLE:22fasfsdff2 it's probably a data property
      if (json.StartsWith(JSON_IDENTIFIER))
      {
        return json;
      }

      // Don't attempt to format if no variable is present.
      if (json.IndexOf(VARIABLE_PREFIX) >= 0)
      {
        json = json.FormatWith(ScopeSDK.sdk.GlobalProperties);
      }

      return json;
    }

    public void SetProperty(string type, string value)
    {
      properties[type] = value;
    }

    private void PlayAudio()
    {
      foreach (var asset in BreadthFirstScopeAssets)
      {
        asset.PlayAudio();
      }
    }

    public void AutoPlayInset()
    {
      var insetBinding = Resources.FindObjectsOfTypeAll<UntypedPropertyBinding>().Where(i => (i is AudioBinding || i is InsetVideoBinding) && i.isActiveAndEnabled);
      // Count re-runs the full resource search each call.
      if (insetBinding.Count() == 0)
      {
        return;
      }

      if (insetBinding.Count() > 1)
      {
        Debug.LogError("ERROR: more then one active insets in step");
      }

      Component binding = insetBinding.First();
      if (binding is IUpdatableBinding updatable)
      {
        updatable.Update();
      }
      // Assumes the binding's object has a Button; without one this throws.
      binding.gameObject.GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
    }

    public void StopAudio()
    {
      AudioSource globalSdkAudioSource = ScopeSDK.sdk.GetComponent<AudioSource>();
      if (globalSdkAudioSource != null) globalSdkAudioSource.Stop();
    }

    public string NextSequentialName()
    {
      int nameConflicts = 0;
      string normName = NormalizedName;
      var baseNameRegex = new Regex(" \\([0-9 ]{0,}\\)$"); // Matches anything at the end which looks like " (3)" or " (  )"
      foreach (var seq in this.Sequence.ScopeFlow.Sequences)
      {
        foreach (var step in seq.SequenceSteps)
        {
          // Step names are compared with only a numeric suffix stripped, while this name loses any
          // bracketed suffix, so "Untitled (02)" and "Untitled" both match "Untitled".
          if (string.Equals(baseNameRegex.Replace(step.Name, ""), normName))
          {
            nameConflicts++;
          }
        }
      }

      // With two matching names the result is "Untitled (03)"; with none the name is returned
      // unchanged.
      return nameConflicts == 0 ? Name : $"{normName} ({nameConflicts + 1:D2})";
    }

    /// <summary>
    /// Adds a checklist item to this step's checklist
    /// </summary>
    /// <param name="item">item to add</param>
    public void AddChecklistItem(ChecklistItem item)
    {
      // Throws when no checklist module exists, since Checklist is then null.
      Checklist.AddChecklistItem(item);
    }

    public void AddConditional(StepConditional conditional) => Conditionals.Add(conditional);

    public void CalculateConditionals()
    {
      foreach (var c in Conditionals) { c.CalculateConditional(); }
    }

    private void ActivateConditionalVariables()
    {
      foreach (var c in Conditionals) { c.Activate(); }
    }

    private void DeactivateConditionalVariables()
    {
      foreach (var c in Conditionals) { c.Deactivate(); }
    }

    public void Deactivate()
    {
      foreach (var anim in Animations) { anim.Deactivate(); }
      DeactivateConditionalVariables();
      var arManager = ScopeSDK.sdk?.ARManager;
      if (arManager != null)
      {
        arManager.OnTrackingFound -= SetVisibility;
        arManager.VisibilityRefreshRequested -= OnVisibilityRefreshRequested;
      }
      // Lists are cleared after each animation is deactivated so Animate does nothing until the
      // next Activate.
      Animations.Clear();
      AnimatedScopeAssets.Clear();
    }

    public void CleanUp()
    {
      Deactivate();
      // Unlike Deactivate, this drops the conditionals and groups, so the step cannot be
      // reactivated as it was.
      Conditionals.Clear();
      groups.Clear();
      StepUI.CleanUp();
    }
  }
}
