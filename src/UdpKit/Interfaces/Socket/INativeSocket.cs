using System;

namespace UdpKit.Interfaces.Socket {
    /// <summary>
    /// A platform socket. Failures are not thrown: they are left in Error and, for sends and
    /// receives, returned as -1.
    /// </summary>
    public interface INativeSocket : IDisposable {
        UdpEndPoint LocalEndPoint { get; }
        string Error { get; }
        bool Bind(UdpEndPoint endpoint);

        /// <summary>
        /// Waits up to timeout milliseconds for data to read.
        /// </summary>
        bool Poll(int timeout);

        int ReceiveData(byte[] buffer, int bufferSize, ref UdpEndPoint remoteEndpoint);
        int SendData(byte[] buffer, int bytesToSend, UdpEndPoint endpoint);
    }

    /// <summary>
    /// A datagram socket.
    /// </summary>
    public interface IUdpNativeSocket : INativeSocket {
        void Close();
    }

    /// <summary>
    /// A stream socket connected to one server; it sends only to RemoteEndPoint.
    /// </summary>
    public interface ITcpNativeSocket : INativeSocket {
        UdpEndPoint RemoteEndPoint { get; }
        bool Connected();
    }
}
