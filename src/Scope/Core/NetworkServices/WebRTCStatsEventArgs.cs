/*
 * Event data that wraps one WebRTCStats value for subscribers.
 */
using System;

namespace Scope.Core.NetworkServices
{
    public class WebRTCStatsEventArgs : EventArgs
    {
        public WebRTCStats stats { get; set; }
    }
}
