/*
 * Makes the UDP socket dual-mode: IPv6 family with IPv6Only off, an IPv6 receive template, and
 * endpoints converted with the true flag.
 */
using System.Net;
using System.Net.Sockets;

namespace UdpKit {
    public class IPv6UdpDotNetSocket : IPv4UdpDotNetSocket {
        protected override AddressFamily AddressFamily => AddressFamily.InterNetworkV6;

        public IPv6UdpDotNetSocket() {
            // Replaces the IPv4 template the base constructor set, since ReceiveFrom needs a
            // matching family.
            this.recvEndPoint = new IPEndPoint(IPAddress.IPv6Any, 0);
            try {
                socket.SetSocketOption(SocketOptionLevel.IPv6, SocketOptionName.IPv6Only, false);
                UdpLog.Info("[{0}] Socket constructor ProtocolType={1} SocketType={2}", nameof(IPv6UdpDotNetSocket), socket.ProtocolType, socket.SocketType);
            }
            catch (SocketException e) {
                HandleSocketException(e);
            }
        }

        protected override IPEndPoint TransmissionEndpoint(UdpEndPoint ep) {
            return UdpEndPoint.ConvertEndPoint(ep, true);
        }
    }
}
