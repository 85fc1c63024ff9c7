/*
 * Adapts an INativeSocket to ISocketHandler for datagram traffic. Each receive remaps the sender
 * endpoint and wraps it in a response context whose Send goes back through SendData here. The
 * protocol name comes from the caller, the handler reports both peer-to-peer and peer-to-server,
 * and contexts carry Low priority. The protected On* methods turn socket conditions into a
 * fatal-error application event, a no-route internal event or the SocketBufferFull event.
 */
using System;
using UdpKit.Interfaces.Socket;

namespace UdpKit {
    internal class UdpPlatformSocket : ISocketHandler {
        /// <summary>
        /// Two contexts are equal when they hold the same adapter and an equal endpoint, and such
        /// pairs hash alike.
        /// </summary>
        class PlatformSocketTranseiver : IResponseContext {
            UdpPlatformSocket Socket;
            public PlatformSocketTranseiver(UdpPlatformSocket socket, UdpEndPoint endpoint) {
                this.Socket = socket;
                this.EndPoint = endpoint;
            }

            public UdpEndPoint EndPoint { get; }
            public string Protocol => this.Socket.Protocol;
            public SocketPriority Priority => UDPPriority;
            public bool PeerToPeer => this.Socket.PeerToPeer;
            public bool PeerToServer => this.Socket.PeerToServer;

            public int Send(byte[] data, int length) {
                return this.Socket.SendData(data, length, this.EndPoint);
            }

            public override bool Equals(object obj) {
                if (ReferenceEquals(null, obj)) return false;
                if (ReferenceEquals(this, obj)) return true;
                if (obj.GetType() != this.GetType()) return false;
                PlatformSocketTranseiver other = (PlatformSocketTranseiver)obj;
                return EndPoint.Equals(other.EndPoint) && Socket.Equals(other.Socket);
            }

            public override int GetHashCode() {
                unchecked {
                    // Combines the two hashes with the multiplier 397, letting the product wrap on
                    // overflow inside unchecked.
                    return (EndPoint.GetHashCode() * 397) ^ Socket.GetHashCode();
                }
            }

            public override string ToString() {
                return $"{EndPoint} {Protocol}";
            }
        }
        public const SocketPriority UDPPriority = SocketPriority.Low;
        
        public IEventRaiser<UdpKitEvent> internalEventRaiser;
        public IEventRaiser<ApplicationEvent> publicEventRaiser;

        private INativeSocket socket;

        public string Protocol { get; }

        /// <summary>
        /// Read live from the native socket; for the DotNetSocket family it is Any until that
        /// socket is bound.
        /// </summary>
        public UdpEndPoint LocalEndPoint => this.socket.LocalEndPoint;

        public bool PeerToPeer => true;

        public bool PeerToServer => true;

        public bool Poll(int timeout) {
            return this.socket.Poll(timeout);
        }

        public event Action SocketBufferFull;

        /// <summary>
        /// Every argument except protocol must be non-null; protocol is stored as given.
        /// </summary>
        public UdpPlatformSocket(INativeSocket socket, string protocol, IEventRaiser<UdpKitEvent> internalEventRaiser, IEventRaiser<ApplicationEvent> publicEventRaiser) {
            this.socket = socket ?? throw new ArgumentNullException(nameof(socket));
            this.internalEventRaiser =
                internalEventRaiser ?? throw new ArgumentNullException(nameof(internalEventRaiser));
            this.publicEventRaiser =
                publicEventRaiser ?? throw new ArgumentNullException(nameof(publicEventRaiser));
            Protocol = protocol;
        }

        protected virtual void OnSocketClosed() {
            UdpLog.Error($"[{nameof(UdpPlatformSocket)}]:OnSocketClosed");
            // Reported on the public raiser, unlike no-route, which goes to the internal raiser.
            publicEventRaiser.Raise(new SocketFatalError());
        }

        protected virtual void OnSocketBufferFull() {
            UdpLog.Error($"[{nameof(UdpPlatformSocket)}]:OnSocketBufferFull");
            this.SocketBufferFull?.Invoke();
        }

        protected virtual void OnNoRouteToHost(UdpEndPoint endpoint) {
            this.internalEventRaiser.Raise(new SocketNoRouteToHost());
        }

        public int ReceiveSync(byte[] outputBuffer, int bufferLength, out IResponseContext responseContext) {
            UdpEndPoint endpoint = default(UdpEndPoint);
            int bytesReceived = this.socket.ReceiveData(outputBuffer, outputBuffer.Length, ref endpoint);
            // The context, and every reply sent through it, uses the remapped endpoint rather than
            // the raw one.
            endpoint = UdpEndPoint.ReMapIPV4MappedIPV6Address(endpoint);
            responseContext = this.CreateResponseContext(endpoint);
            return bytesReceived;
        }

        public IResponseContext CreateResponseContext(UdpEndPoint endPoint) {
            return new PlatformSocketTranseiver(this, endPoint);
        }

        /// <summary>
        /// The native socket is left open here.
        /// </summary>
        public virtual void Dispose() {
            //no resources outside GC available.
        }

        public int SendData(byte[] buffer, int bytesToSend, UdpEndPoint endpoint) {
            // Passes the call through unchanged; the UDP sockets in these files return -1 on a
            // socket error.
            return this.socket.SendData(buffer, bytesToSend, endpoint);
        }
    }
}
