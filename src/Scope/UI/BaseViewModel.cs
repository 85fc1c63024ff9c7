/*
 * Gives view models a property-change event that subclasses raise with NotifyPropertyChanged after
 * storing a new value, plus a plain visibility snapshot (active, blocked, visible) that an event
 * argument carries to listeners.
 */
using System.ComponentModel;

namespace Scope.UI
{
    public abstract class BaseViewModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The null-conditional call makes raising with no subscribers a no-op, and being virtual
        /// lets a subclass intercept every notification.
        /// </summary>
        protected virtual void NotifyPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(
                this, new PropertyChangedEventArgs(propertyName)
            );
        }
    }

    public class UIVisibilityState
    {
        public bool IsActive;
        public bool IsBlocked;
        public bool IsVisible;

        public UIVisibilityState(bool isActive, bool isBlocked, bool isVisible)
        {
            IsActive = isActive;
            IsBlocked = isBlocked;
            IsVisible = isVisible;
        }
    }

    public class UIVisibilityChangeEventArgs : System.EventArgs
    {
        public readonly UIVisibilityState State;

        public UIVisibilityChangeEventArgs(UIVisibilityState state)
        {
            State = state;
        }
    }
}
