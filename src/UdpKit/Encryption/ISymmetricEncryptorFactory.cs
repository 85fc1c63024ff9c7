namespace UdpKit.Encryption {
    /// <summary>
    /// Factory of the platform's symmetric encryptors, offered by UdpPlatform.EncryptorFactory.
    /// </summary>
    public interface ISymmetricEncryptorFactory {
    }
}
