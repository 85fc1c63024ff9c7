using System;

namespace Scope
{
    /// <summary>For convenience in events about a step that has been fully processed.</summary>
    public class PostStepProcessingEventArgs : EventArgs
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
        /// Same layout as PreStepProcessingEventArgs, but raised after the step has been processed.
        /// </summary>
        public PostStepProcessingEventArgs(int StepID, NavigationSource NavigationSource, Core.UserPermaLink UserPermaLink)
        {
            this.StepID = StepID;
            this.NavigationSource = NavigationSource;
			this.UserPermaLink = UserPermaLink;
        }
    }
}
