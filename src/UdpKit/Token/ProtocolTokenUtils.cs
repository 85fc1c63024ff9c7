using UdpKit.Interfaces;

namespace UdpKit.Token {
    public static class ProtocolTokenUtils {
        /// <summary>
        /// The protocol token the session's host sent.
        /// </summary>
        public static IProtocolToken GetProtocolToken(this IUserSession session) {
            return session.Token;
        }
    }
}
