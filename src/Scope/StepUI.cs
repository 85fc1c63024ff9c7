/*
 * Holds the UI components of a step. CleanUp asks each of them to clean up but keeps them listed;
 * only ClearComponents empties the list.
 */
using System.Collections.Generic;

namespace Scope
{
  public class StepUI : IStepUI
  {
    private readonly List<IStepUIComponent> components = new List<IStepUIComponent>();

    public void AddComponent(IStepUIComponent component) => components.Add(component);
    public void ClearComponents() => components.Clear();
    public void CleanUp()
    {
      foreach (var component in components) { component.CleanUp(); }
    }
    public IEnumerable<IStepUIComponent> Components => components;
  }
}
