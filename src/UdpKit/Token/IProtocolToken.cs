namespace UdpKit.Token {
    /// <summary>
    /// Data carried with a connection or session; Read must accept what Write produces.
    /// </summary>
    public interface IProtocolToken {
        void Read(UdpPacket packet);
        void Write(UdpPacket packet);
    }
}
