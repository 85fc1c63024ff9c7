using System;

namespace Scope
{
    /// <summary>
    /// Handlers can set Cancel to stop the navigation; it starts as false.
    /// </summary>
    public class StepNavigationConfirmationEventArgs : EventArgs {

        public NavigationSource NavigationSource { get; }
        
        /// <summary>
        /// Set to 'true' if the navigation should NOT happen.
        /// </summary>
        public bool Cancel { get; set; } = false;

        /// <summary>The <see cref="Step.ID"/> of the dequeued step.</summary>
        public int StepID { get; }
        
        public StepNavigationConfirmationEventArgs(int stepID, NavigationSource navigationSource)
        {
            this.StepID = stepID;
            this.NavigationSource = navigationSource;
        }
    }
}
