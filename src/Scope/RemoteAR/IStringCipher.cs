/*
 * Encrypts and decrypts strings with a password.
 */
namespace Scope.RemoteAR
{
    public interface IStringCipher
    {
        string Encrypt(string data, string password);
        string Decrypt(string data, string password);
    }
}
