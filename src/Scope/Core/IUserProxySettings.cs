/*
 * HTTP proxy address and credentials, a flag for whether any are set, and an event when they
 * change.
 */
using System;

namespace Scope.Core
{
  public interface IUserProxySettings
  {
    event EventHandler<HttpProxySettingsChangeEventArgs> HttpProxySettingsChanged;

    bool   HasHttpProxySettings { get; }
    string HttpProxyAddress     { get; set; }
    string HttpProxyUsername    { get; set; }
    string HttpProxyPassword    { get; set; }
  }
}
