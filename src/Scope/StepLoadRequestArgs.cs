using System;

namespace Scope
{
  /// <summary>For making requests about what steps to load</summary>
  public class StepLoadRequestArgs : EventArgs
  {
    /// <summary>Set to true iff it is safe to load new steps.</summary>
    public bool Loading { get; set; } =  true;

    /// <summary>The <see cref="Step.ID"/> of the step to be loaded.</summary>
    public int StepID { get; }

    /// <summary>
    /// Loading starts as true, and handlers may set it to false.
    /// </summary>
    public StepLoadRequestArgs(int StepID)
    {
      this.StepID = StepID;
    }
  }
}
