/*
 * Flips a callout's visibility when the event fires, and clears that override when the timeline
 * loops.
 */
using Scope.UI;

namespace Scope.BundleLoader
{
    public class CalloutToggleEventAnimation : EventAnimation
    {
        public CalloutViewModel ViewModel { get; set; }

        protected override void SetupInitialState()
        {
            ViewModel.AnimationVisibilityOverride = null;
        }

        protected override void InvokeEvent()
        {
            var checkedVisibility = ViewModel.IsVisible();
            // Negates the visibility read just before, so each firing inverts it.
            ViewModel.AnimationVisibilityOverride = !checkedVisibility;
        }
    }
}
