/*
 * Adapts a connected ITcpNativeSocket to ISocketHandler. Polling and receiving go straight to the
 * native socket, and each receive yields a response context whose Send comes back through SendData
 * here. Contexts carry High priority, and the handler reports itself as TCP and peer-to-server
 * only. Dispose does nothing, so disposing the handler leaves the native socket open.
 */
using System;
using UdpKit.Interfaces.Socket;

namespace UdpKit {
    internal class TcpPlatformSocket : ISocketHandler {
        public const SocketPriority TCPPriority = SocketPriority.High;
        
        class TcpResponseContext : IResponseContext {
            private TcpPlatformSocket socket;
            public TcpResponseContext(TcpPlatformSocket socket, UdpEndPoint endPoint) {
                this.socket = socket;
                this.EndPoint = endPoint;
            }

            public UdpEndPoint EndPoint { get; }
            
            public SocketPriority Priority => TCPPriority;
            public string Protocol => this.socket.Protocol;
            public bool PeerToPeer => this.socket.PeerToPeer;
            public bool PeerToServer => this.socket.PeerToServer;

            public int Send(byte[] data, int length) {
                return this.socket.SendData(data, length, EndPoint);
            }
        }
        
        private ITcpNativeSocket socket;

        public TcpPlatformSocket(ITcpNativeSocket socket) {
            this.socket = socket ?? throw new ArgumentNullException(nameof(socket));
        }

        public UdpEndPoint LocalEndPoint => this.socket.LocalEndPoint;

        public string Protocol => "TCP";

        public bool PeerToPeer => false;

        public bool PeerToServer => true;

        public IResponseContext CreateResponseContext(UdpEndPoint endPoint) {
            return new TcpResponseContext(this, endPoint);
        }

        public void Dispose() {
            //nothing to do
        }

        public bool Poll(int timeout) {
            return this.socket.Poll(timeout);
        }

        public int ReceiveSync(byte[] outputBuffer, int bufferLength, out IResponseContext responseContext) {
            UdpEndPoint remote = default(UdpEndPoint);
            // DotNetTcpSocket sets remote to its RemoteEndPoint, so each context built from it
            // targets the connected peer.
            int bytesReceived = this.socket.ReceiveData(outputBuffer, bufferLength, ref remote);
            responseContext = CreateResponseContext(remote);
            return bytesReceived;
        }

        public int SendData(byte[] buffer, int dataLength, UdpEndPoint endPoint) {
            // A mismatch is only logged here; DotNetTcpSocket.SendData then throws
            // InvalidOperationException for it.
            if (endPoint != this.socket.RemoteEndPoint) {
                UdpLog.Warn("TcpPlatformSocket:SendData Ignoring TCP going to wrong endpoint.");
            }

            return this.socket.SendData(buffer, dataLength, endPoint);
        }
    }
}
