/*
 * Adapts the static RijndaelEncryption helper to IStringCipher, passing data and password through
 * unchanged in both directions.
 */
using Scope.Core.Authentication;

namespace Scope.RemoteAR
{
	public class AESStringCipher : IStringCipher
	{
		public string Decrypt(string data, string password)
		{
			return RijndaelEncryption.Decrypt(data, password);
		}

		public string Encrypt(string data, string password)
		{
			return RijndaelEncryption.Encrypt(data, password);
		}
	}
}
