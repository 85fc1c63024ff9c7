using UdpKit.Token;

namespace UdpKit.Interfaces {
    /// <summary>
    /// A user's session as the master server lists it, with the protocol token its host sent.
    /// </summary>
    public interface IUserSession {
        IProtocolToken Token { get; }
    }
}
