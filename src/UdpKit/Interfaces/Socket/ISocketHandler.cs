using System;

namespace UdpKit.Interfaces.Socket {
    /// <summary>
    /// Wraps a native socket for the network reader: each receive yields a response context for
    /// answering the sender.
    /// </summary>
    public interface ISocketHandler : IDisposable {
        string Protocol { get; }
        UdpEndPoint LocalEndPoint { get; }
        bool PeerToPeer { get; }
        bool PeerToServer { get; }
        bool Poll(int timeout);
        int ReceiveSync(byte[] outputBuffer, int bufferLength, out IResponseContext responseContext);
        IResponseContext CreateResponseContext(UdpEndPoint endPoint);
        int SendData(byte[] buffer, int bytesToSend, UdpEndPoint endPoint);
    }
}
