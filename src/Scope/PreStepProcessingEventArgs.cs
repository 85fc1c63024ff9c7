using System;

namespace Scope
{
  /// <summary>For convenience in events about a single <see cref="Step"/></summary>
  public class PreStepProcessingEventArgs : EventArgs
  {
    /// <summary>The <see cref="Step.ID"/> of the dequeued step.</summary>
    public int StepID { get; }

    /// <summary>The <see cref="NavigationSource"/> in which the navigation happened.</summary>
    public NavigationSource NavigationSource { get; }

    /// <summary>
    /// Passed through from the constructor as given.
    /// </summary>
    public Core.UserPermaLink UserPermaLink { get; }

    /// <summary>
    /// Parameter names shadow the properties, so the assignments need this.
    /// </summary>
    public PreStepProcessingEventArgs(int StepID, NavigationSource NavigationSource, Core.UserPermaLink UserPermaLink)
    {
      this.StepID = StepID;
      this.NavigationSource = NavigationSource;
	  this.UserPermaLink = UserPermaLink;
    }
  }
}
