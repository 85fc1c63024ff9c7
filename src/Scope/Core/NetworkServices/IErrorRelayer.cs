/*
 * Relays an error id to a user session or to a peer id, and a callback event passes related error
 * ids.
 */
using System;
using UnityEngine;
using UdpKit.Interfaces;

namespace Scope.Core.NetworkServices
{
  public interface IErrorRelayer
  {
    event Action<Guid> RelatedErrorCallback;

    void RelayError( Guid id, IUserSession user );

    void RelayError( Guid id, Guid peerId );
  }
}
