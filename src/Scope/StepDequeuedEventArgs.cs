using System;

namespace Scope
{
  /// <summary>For convenience in events about a single dequeued <see cref="Step"/></summary>
  public class StepDequeuedEventArgs : EventArgs
  {
    /// <summary>The <see cref="Step.ID"/> of the dequeued step.</summary>
    public int StepID { get; }

    /// <summary>The <see cref="NavigationSource"/> in which the navigation happened.</summary>
    public NavigationSource NavigationSource { get; }
    /// <summary>
    /// Passed through unchanged from the constructor and may be null.
    /// </summary>
    public Core.UserPermaLink UserPermaLink { get; }

      
      /// <summary>True iff the navigation link should be cleared in order to 'skip' this step. Default is false.</summary>
      public bool SkipStepRequested { get; set; } = false;

    /// <summary>
    /// Parameter names match the property names, so this. is needed to tell them apart.
    /// </summary>
    public StepDequeuedEventArgs(int StepID, NavigationSource NavigationSource, Core.UserPermaLink UserPermaLink)
    {
      this.StepID = StepID;
      this.NavigationSource = NavigationSource;
	  this.UserPermaLink = UserPermaLink;
    }
  }
}
