/*
 * Sends a work-link support flag and exposes an event with support event args.
 */
using System;

namespace Scope.Core.NetworkServices
{
  public interface IConnectionWorkLinkSupport
  {
    event EventHandler<ConnectionWorkLinkSupportEventArgs> OnConnectionWorkLinkSupport;

    void SendSupportsWorkLinkEvent ( bool hasSupport );
  }
}
