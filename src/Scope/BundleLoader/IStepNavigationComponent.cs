using System;
using Scope.Core;

namespace Scope.BundleLoader
{
    /// <summary>
    /// A navigation button on a step screen.
    /// </summary>
    public interface IStepNavigationComponent : IStepUIComponent
    {
        /// <summary>
        /// Individual action settings that determines what happens during this component
        /// </summary>
        bool Visible { get; }

        /// <summary>
        /// Action is the step action the button performs.
        /// </summary>
        IStepUIAction Action { get; }

        /// <summary>
        /// Navigation button specific triggers, since the triggers inside the body of this UI object are for when the object itself enters its state
        /// </summary>
        NavigationSource NavigationSource { get; }

    }
}
