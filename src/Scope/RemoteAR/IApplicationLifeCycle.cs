using System;

namespace Scope.RemoteAR
{
    /// <summary>
    /// Provides methods for requesting the options of the application life cycle
    /// </summary>
    public interface IApplicationLifeCycle : Scope.Core.IService
    {
        /// <summary>
        /// Returns true if application is running in the background
        /// </summary>
        bool IsBackgrounded { get; }

        /// <summary>
        /// Event handler that is raised when the app comes into or out of focus (ie: device notification dropdown is opened)
        /// </summary>
        event Action<FocusState> OnFocusChanged;

        /// <summary>
        /// Event handler that is raised when the app pauses (this happens between focus events (ie: when app is sent to the background))
        /// </summary>
        event Action OnApplicationPaused;

        /// <summary>
        /// The handler receives how long the app was paused, measured in ticks.
        /// </summary>
        event OnApplicationResumed OnApplicationResumed;
        /// <summary>
        /// Raised when the application is about to quit.
        /// </summary>
        event Action ApplicationQuitCallback;
    }

    /// <summary>
    /// Tick length follows the implementation's time source and is not fixed by this delegate.
    /// </summary>
    public delegate void OnApplicationResumed(int pausedDurationInTicks);

    public enum FocusState{
        HasFocus,
        DoesNotHaveFocus
    }
}
