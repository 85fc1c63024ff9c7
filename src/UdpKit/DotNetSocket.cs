/*
 * Wraps one System.Net.Sockets.Socket behind INativeSocket. Subclasses choose the address family,
 * socket type and protocol through the abstract properties, and the base constructor reads them to
 * create a non-blocking socket. Because those properties are read inside the base constructor, an
 * override can rely on field initializers but not on its own constructor body. Every operation
 * here catches SocketException and passes it to HandleSocketException, which records it in Error
 * and logs it, so callers get false, Any or a default value instead of an exception. Subclasses
 * report buffer-full, fatal and no-route conditions through the protected helpers that raise the
 * three events.
 */
using System;
using System.Net;
using System.Net.Sockets;
using UdpKit.Interfaces.Socket;

namespace UdpKit {
    /// <summary>
    /// Base for native sockets built on System.Net.Sockets
    /// </summary>
    public abstract class DotNetSocket : INativeSocket {
        /// <summary>
        /// The local endpoint the socket is bound to
        /// </summary>
        protected UdpEndPoint endpoint;
        /// <summary>
        /// Stays null if Socket creation in the constructor throws; subclasses may replace it after
        /// construction.
        /// </summary>
        protected Socket socket;

        public event Action OnSocketBufferFull;
        public event Action OnSocketFatalError;
        public event Action<UdpEndPoint> OnNoRouteToHost;

        protected abstract AddressFamily AddressFamily { get; }

        protected abstract SocketType SocketType { get; }
        protected abstract ProtocolType ProtocolType { get; }

        /// <summary>
        /// Returns Any when the socket is not bound yet or when reading the endpoint fails.
        /// </summary>
        public UdpEndPoint LocalEndPoint {
            get {
                try {
                    if (this.socket.IsBound) {
                        return UdpEndPoint.ConvertEndPoint(this.socket.LocalEndPoint);
                    } else {
                        return UdpEndPoint.Any;
                    }
                }
                catch (SocketException e) {
                    this.HandleSocketException(e);
                    return UdpEndPoint.Any;
                }
            }
        }

        public DotNetSocket() {
            try {
                this.socket = new Socket(AddressFamily, SocketType, ProtocolType);
                this.socket.Blocking = false;
            }
            catch (SocketException e) {
                HandleSocketException(e);
            }
        }

        /// <summary>
        /// Holds the last socket error as "ErrorCode:SocketErrorCode" and is cleared at the start
        /// of Bind and Dispose.
        /// </summary>
        public string Error { get; set; }

        public abstract int ReceiveData(byte[] buffer, int bufferSize, ref UdpEndPoint remoteEndpoint);
        public abstract int SendData(byte[] buffer, int bytesToSend, UdpEndPoint endpoint);

        /// <summary>
        /// Closes the socket and disposes of its resources
        /// </summary>
        public virtual void Dispose() {
            try {
                this.Error = null;
                socket.Close();
            }
            catch (SocketException e) {
                HandleSocketException(e);
            }
        }

        public virtual bool Poll(int timeout) {
            try {
                // The timeout arrives in milliseconds and Socket.Poll takes microseconds, so 100
                // becomes 100000.
                return socket.Poll(timeout * 1000, SelectMode.SelectRead);
            }
            catch (SocketException e) {
                HandleSocketException(e);
                return false;
            }
        }

        public virtual bool Bind(UdpEndPoint ep) {
            try {
                this.Error = null;
                socket.Bind(TransmissionEndpoint(ep));
                // Read back from the socket so that binding to port 0 records the port the system
                // actually assigned.
                this.endpoint = UdpEndPoint.ConvertEndPoint(socket.LocalEndPoint);
                UdpLog.Info("[{0}.{1}] Socket bound to endpoint={2} LocalEndPoint={3}",
                    nameof(DotNetSocket), nameof(Bind), this.endpoint, socket.LocalEndPoint.ToString());
            }
            catch (SocketException e) {
                HandleSocketException(e);
            }

            // Reports the real bound state, so a failed Bind or a null socket gives false.
            return socket != null && socket.IsBound;
        }

        protected virtual void HandleSocketException(SocketException exn) {
            this.Error = $"{exn.ErrorCode}:{exn.SocketErrorCode}";
            UdpLog.Error(this.Error + " Error:" + exn.Message + "\n" + exn.StackTrace);
        }

        protected virtual IPEndPoint TransmissionEndpoint(UdpEndPoint ep) {
            return UdpEndPoint.ConvertEndPoint(ep, false);
        }

        protected void SocketBufferFull() {
            OnSocketBufferFull?.Invoke();
        }

        protected void SocketFatalError() {
            OnSocketFatalError?.Invoke();
        }

        protected void NoRouteToHost(UdpEndPoint endPoint) {
            OnNoRouteToHost?.Invoke(endPoint);
        }
    }
}
