/*
 * Exposes the last call, current session, connection and client flags, and streams byte arrays
 * with an id on a named channel.
 */
using Scope.BundleLoader;

namespace Scope.Core.NetworkServices
{
  public interface IConnectionManager : IService
  {
    IRegisteredCall           LastRegisteredCall { get; }
    ICallSession CurrentCallSession { get; }
    bool IsConnected { get; }
    bool IsClient { get; }
    void                      StreamBytes ( UdpKit.Interfaces.IChannelName channelName, byte[] data, ulong id );
  }
}
