namespace UdpKit.Interfaces.Socket {
    /// <summary>
    /// The sender of a received message, with the socket to answer it on.
    /// </summary>
    public interface IResponseContext {
        UdpEndPoint EndPoint { get; }
        SocketPriority Priority { get; }
        string Protocol { get; }
        bool PeerToPeer { get; }
        bool PeerToServer { get; }
        int Send(byte[] data, int length);
    }
}
