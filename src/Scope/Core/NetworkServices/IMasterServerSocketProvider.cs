/*
 * Exposes the master server's UdpKit socket, with an event raised when that socket is ready.
 */
using System;
using UdpKit;
using UdpKit.Interfaces;

namespace Scope.Core.NetworkServices
{
    public interface IMasterServerSocketProvider{
        event Action OnMasterSocketReady;
        IUdpSocket UdpSocket { get; }
    }
}
