/*
 * Event data that carries an IView, set once through the constructor.
 */
using System;

namespace Scope.Core.UI
{
    public class BuildControlEventArgs : EventArgs
    {
        public BuildControlEventArgs(IView view)
        {
            View = view;
        }
        public IView View { get; private set; }
    }
}
