/*
 * Provides UDP sockets over System.Net.Sockets. IPv4UdpDotNetSocket turns on address reuse and
 * tries to switch off ICMP-driven connection-reset errors; it receives through ReceiveFrom into a
 * reused endpoint field and sends through SendTo. Send and receive failures become -1, after the
 * error codes for buffer full, fatal state or unreachable network raise the matching base events.
 * BroadcastUdpDotNetSocket only adds EnableBroadcast on top.
 */
using System;
using System.Net;
using System.Net.Sockets;
using UdpKit.Interfaces.Socket;

namespace UdpKit {
    public class BroadcastUdpDotNetSocket : IPv4UdpDotNetSocket {
        public BroadcastUdpDotNetSocket() {
            try {
                this.socket.EnableBroadcast = true;
            }
            catch (SocketException e) {
                HandleSocketException(e);
            }
        }
    }

    public class IPv4UdpDotNetSocket : DotNetSocket, IUdpNativeSocket {
        /// <summary>
        /// A template passed by ref to ReceiveFrom and overwritten with each sender. Its address
        /// family has to match the socket's, which is why the IPv6 subclass replaces it.
        /// </summary>
        protected EndPoint recvEndPoint;

        protected override AddressFamily AddressFamily => AddressFamily.InterNetwork;

        protected override SocketType SocketType => SocketType.Dgram;

        protected override ProtocolType ProtocolType => ProtocolType.Udp;

        public IPv4UdpDotNetSocket() {
            this.recvEndPoint = new IPEndPoint(IPAddress.Any, 0);
            try {
                socket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
                SetConnReset();
                UdpLog.Info("[{0}] Socket constructor ProtocolType={1} SocketType={2}", nameof(IPv4UdpDotNetSocket),
                    socket.ProtocolType, socket.SocketType);
            }
            catch (SocketException e) {
                HandleSocketException(e);
            }
        }

        public override int ReceiveData(byte[] buffer, int bufferSize, ref UdpEndPoint remoteEndpoint) {
            try {
                // The base constructor made the socket non-blocking, so when nothing is waiting,
                // ReceiveFrom throws WouldBlock, which ends up as -1 plus an error log.
                var result = socket.ReceiveFrom(buffer, 0, bufferSize, SocketFlags.None, ref this.recvEndPoint);

                if (result > 0) {
                    remoteEndpoint = UdpEndPoint.ConvertEndPoint(this.recvEndPoint);
                    return result;
                }

                // An empty datagram also gives -1.
                return -1;
            } catch (ObjectDisposedException) {
                // Returns 0 once the socket has been closed.
                return 0;
            }
            catch (SocketException exn) {
                if (exn.SocketErrorCode == SocketError.NoBufferSpaceAvailable) {
                    SocketBufferFull();
                }
                else if (exn.SocketErrorCode == SocketError.NotConnected || exn.SocketErrorCode == SocketError.NotInitialized) {
                    SocketFatalError();
                }

                HandleSocketException(exn);
                return -1;
            }
        }

        public override int SendData(byte[] buffer, int bytesToSend, UdpEndPoint endpoint) {
            try {
                var target = TransmissionEndpoint(endpoint);

                // Returns the bytes the system accepted. The endpoint goes through
                // TransmissionEndpoint, so the IPv6 subclass converts it its own way.
                return socket.SendTo(buffer, 0, bytesToSend, SocketFlags.None, target);
            }
            catch (SocketException exn) {
                if (exn.SocketErrorCode == SocketError.NetworkUnreachable) {
                    NoRouteToHost(endpoint);
                }

                HandleSocketException(exn);
                return -1;
            }
        }

        protected void VerifyIsBound() {
            if (socket.IsBound == false)
                throw new InvalidOperationException();
        }
        
        /// <summary>
        ///     Upon receiving a [ICMP] Destination Unreachable message from a node where a datagram socket had previously been
        ///     sending IP packets, this option allows you to specify your preference whether errors should be reported to the
        ///     socket or not.
        /// </summary>
        protected void SetConnReset() {
            try {
                uint IOC_IN = 0x80000000;
                uint IOC_VENDOR = 0x18000000;
                uint SIO_UDP_CONNRESET = IOC_IN | IOC_VENDOR | uint.Parse("12");
                // The single false byte turns the reporting off; any exception here is swallowed,
                // which leaves the socket's default behaviour.
                socket.IOControl(unchecked((int)SIO_UDP_CONNRESET), new byte[] { Convert.ToByte(false) }, null);
            } catch { 
                //ignored
            }
        }

        public void Close() {
            this.socket.Close();
        }
    }
}
