/*
 * Gathers the platform services UdpKit depends on (socket and thread creation, a precision clock,
 * the broadcast address, encryption and network interfaces), so the library runs on any platform
 * that implements it.
 */
using System.Collections.Generic;
using UdpKit.Encryption;
using UdpKit.Interfaces.Socket;
using UdpKit.Threads;

namespace UdpKit {
    /// <summary>
    /// Platform services: native sockets, timing, broadcast address, encryption, nics and threads.
    /// </summary>
    public interface IUdpPlatform : IPlatformThread {
        IUdpNativeSocket CreateNativeUdpSocket();
        IUdpNativeSocket CreateNativeBroadcastSocket(UdpEndPoint localEndpoint);
        ITcpNativeSocket CreateNativeTcpSocket(UdpEndPoint remoteEndpoint);
        uint GetPrecisionTime();
        UdpIPv4Address GetBroadcastAddress();
        ISymmetricEncryptorFactory EncryptorFactory { get; }
        List<UdpPlatformInterface> GetNetworkInterfaces();
    }
}
