using System.Collections.Generic;

namespace Scope.BundleLoader
{
    /// <summary>
    /// IoT data to setup full MQTT connections at any time
    /// </summary>
    public interface IIoTData
    {
        /// <summary>
        /// Server address (hostname)
        /// </summary>
        string ServerAddress { get; }

        /// <summary>
        /// Topics that bundle owner wants to subscribe to
        /// The initializer should subscribe to each of these topics while connected
        /// </summary>
        List<string> SubscriptionKeys { get; }
    }
}
