/*
 * Holds one checklist per step id in a serialized dictionary, creating an empty checklist the
 * first time a step is asked for, and registers itself with ScopeSDK.sdk when Unity starts it.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

namespace Scope
{
  public class ChecklistModule : MonoBehaviour, IChecklistModule
  {
    [SerializeField] ChecklistDictionary items = new ChecklistDictionary();

    public IChecklist ChecklistForStep(IStep step)
    {
        // A lookup never returns null: a missing step gets a new Checklist stored under its ID.
        if (items.TryGetValue(step.ID, out var cl))
        {
            return cl;
        }
        else
        {
            cl = new Checklist();
            items.Add(step.ID, cl);
            return cl;
        }
    }

    public void Clear() => items.Clear();

    public IEnumerable<IChecklistItem> GatherAllItems() =>
      items.Values.SelectMany((Checklist cl) => cl.Items);

    // --------------------------------------------------------------------------
    // Unity Methods

    private void Start() => ScopeSDK.sdk.ChecklistModule = this;

    public static ChecklistModule Create()
    {
      var go = new GameObject("Checklist Module");
      go.hideFlags = HideFlags.HideInHierarchy;
      return go.AddComponent<ChecklistModule>();
    }
  }
}
