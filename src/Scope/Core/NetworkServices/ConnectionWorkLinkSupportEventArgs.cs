/*
 * Event data that carries whether the connected client supports WorkLink.
 */
using System;

namespace Scope.Core.NetworkServices
{

    public class ConnectionWorkLinkSupportEventArgs : EventArgs
    {
        public bool ClientSupportsWorkLink { get; set; }
    }
}
