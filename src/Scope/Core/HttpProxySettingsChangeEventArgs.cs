using System;

namespace Scope.Core
{
    /// <summary>
    /// An <see cref="EventArgs"/> which allows for the setting of HTTP Proxy Settings.
    /// </summary>
    public class HttpProxySettingsChangeEventArgs : EventArgs
    {
        /// <summary>
        /// Do we have a proxy?
        /// </summary>
        public bool HasHttpProxySettings { get; set; }
        /// <summary>
        /// The address of the Proxy (e.g. Http://my-proxy:4211).
        /// </summary>
        public string HttpProxyAddress { get; set; }
        /// <summary>
        /// For systems that require authentication, user name.
        /// </summary>
        public string HttpProxyUsername { get; set; }
        /// <summary>
        /// For systems that require authentication, Password.
        /// </summary>
        public string HttpProxyPassword { get; set; }
    }
}
