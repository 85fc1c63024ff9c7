/*
 * Gives the local and remote SDP and lets a handler subscribe to WebRTC stats at an interval in
 * milliseconds; unsubscribing takes that same handler.
 */
using System;

namespace Scope.Core.NetworkServices
{
    public interface IWebRTCStatsService : IService
    {
        string RemoteSDP { get; }
        string LocalSDP { get; }
        void Subscribe(uint intervalMilliseconds, EventHandler<WebRTCStatsEventArgs> statsEventHandler);
        void Unsubscribe(EventHandler<WebRTCStatsEventArgs> statsEventHandler);
    }
}
