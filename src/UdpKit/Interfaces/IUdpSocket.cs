namespace UdpKit.Interfaces {
    /// <summary>
    /// The UdpKit socket a service sends and receives through (e.g. the master server's).
    /// </summary>
    public interface IUdpSocket {
    }
}
