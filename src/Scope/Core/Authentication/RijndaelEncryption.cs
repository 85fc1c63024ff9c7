/*
 * Encrypts and decrypts bytes or UTF-8 text with a password, using Rijndael in CBC mode with PKCS7
 * padding and a key derived through Rfc2898DeriveBytes. Encrypt picks a fresh random salt and IV
 * on each call and puts both in front of the ciphertext. Decrypt reads them back from fixed
 * offsets to rebuild the same key. The string overloads only wrap the byte overloads with UTF-8
 * and Base64 conversion. All sizes live in static fields shared by every call, so the encrypting
 * side and the decrypting side must use the same settings.
 */
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;

namespace Scope.Core.Authentication
{
    public class RijndaelEncryption
    {
        /// <summary>
        /// Changes the sizes for the whole process and for all later calls. Data encrypted under
        /// one set of sizes must be decrypted under the same set, because the offsets used in
        /// Decrypt come from BufferKeySize.
        /// </summary>
        public static void UpdateEncryptionKeySize(int bufferKeySize = 32, int blockSize = 256, int keySize = 256)
        {
            BufferKeySize = bufferKeySize;
            BlockSize = blockSize;
            KeySize = keySize;
        }

        /// <summary>
        /// Serves as the salt length, the derived key length and the length of the IV slice. The
        /// layout only parses when this equals BlockSize / 8, which is 32 for a 256-bit block. It
        /// must also be a key length Rijndael accepts: 16, 24 or 32 bytes.
        /// </summary>
        private static int BufferKeySize = 32; //With 256 size Block

        //BlockSize could be 128, 192, 256
        private static int BlockSize = 256;

        //KeySize could be 128, 192, 256
        private static int KeySize = 256;

        /// <summary>
        /// Builds a new unkeyed instance on each read, so separate Encrypt and Decrypt calls never
        /// share cipher state.
        /// </summary>
        private static RijndaelManaged SetupRijndaelManaged
        {
            get
            {
                RijndaelManaged rijndaelManaged = new RijndaelManaged();
                rijndaelManaged.BlockSize = BlockSize;
                rijndaelManaged.KeySize = KeySize;
                rijndaelManaged.Mode = CipherMode.CBC;
                rijndaelManaged.Padding = PaddingMode.PKCS7;
                return rijndaelManaged;
            }
        }

        /// <summary>Encrypts a plain text string.</summary>
        /// <param name="plane"></param>
        /// <param name="password"></param>
        /// <returns>base64 encoded Encrrypted text string.</returns>
        public static string Encrypt(string plane, string password)
        {
            return System.Convert.ToBase64String(Encrypt(Encoding.UTF8.GetBytes(plane), password));
        }

        public static byte[] Encrypt(byte[] src, string password)
        {
            RijndaelManaged rijndaelManaged = SetupRijndaelManaged;

            // The integer overload generates a random salt of BufferKeySize bytes, so each call
            // yields a different key and ciphertext even for the same password and input.
            Rfc2898DeriveBytes derivedKey = new Rfc2898DeriveBytes(password, BufferKeySize);

            byte[] keySalt = new byte[BufferKeySize];
            keySalt = derivedKey.Salt;

            // The derived key is BufferKeySize bytes long; with the default of 32 this gives a
            // 256-bit key.
            byte[] key = derivedKey.GetBytes(BufferKeySize);
            rijndaelManaged.Key = key;

            // Creates a random IV of BlockSize / 8 bytes, which is 32 with the defaults.
            rijndaelManaged.GenerateIV();

            using(ICryptoTransform encryptor = rijndaelManaged.CreateEncryptor(rijndaelManaged.Key, rijndaelManaged.IV))
            {
                byte[] result = encryptor.TransformFinalBlock(src, 0, src.Length);

                //Salt + IV + Encrypted Data
                List<byte> datas = new List<byte>(keySalt);
                // With the defaults, bytes 0-31 hold the salt, bytes 32-63 the IV, and the rest
                // the ciphertext, whose length is a multiple of 32 because of PKCS7 padding. For
                // example, a 10-byte input becomes 32 + 32 + 32 = 96 bytes.
                datas.AddRange(rijndaelManaged.IV);
                datas.AddRange(result);

                return datas.ToArray();
            }
        }

        /// <summary>
        /// Reverses the string Encrypt by Base64-decoding, running the byte Decrypt, then
        /// UTF-8-decoding; malformed Base64 throws FormatException.
        /// </summary>
        public static string Decrypt(string encrtpted,string password)
        {
            byte[] src = System.Convert.FromBase64String(encrtpted);

            byte[] decrypted = Decrypt(src, password);

            return Encoding.UTF8.GetString(decrypted);
        }

        /// <summary>
        /// Expects the salt + IV + ciphertext layout produced by Encrypt under the same static
        /// sizes. Input shorter than 2 * BufferKeySize makes GetRange throw.
        /// </summary>
        public static byte[] Decrypt(byte[] src, string password)
        {
            RijndaelManaged rijndaelManaged = SetupRijndaelManaged;

            List<byte> datas = new List<byte>(src);
            List<byte> saltKey = datas.GetRange(0, BufferKeySize);
            List<byte> iv = datas.GetRange(BufferKeySize, BufferKeySize);
            rijndaelManaged.IV = iv.ToArray();

            // The same password and the stored salt reproduce the encryption key, since this
            // byte-array salt overload uses the same default iteration count as the integer
            // overload in Encrypt.
            Rfc2898DeriveBytes derivedKey = new Rfc2898DeriveBytes(password, saltKey.ToArray());
            byte[] key = derivedKey.GetBytes(BufferKeySize);
            rijndaelManaged.Key = key;


            // Takes everything after the two header blocks; for a 96-byte input with the defaults
            // this is bytes 64-95.
            byte[] encrytedDatas = datas.GetRange(BufferKeySize * 2, datas.Count - (BufferKeySize * 2)).ToArray();

            // A wrong password or damaged data usually shows up here as a CryptographicException
            // from the padding check.
            using (ICryptoTransform encryptor = rijndaelManaged.CreateDecryptor(rijndaelManaged.Key, rijndaelManaged.IV))
            {
                return encryptor.TransformFinalBlock(encrytedDatas, 0, encrytedDatas.Length);
            }
        }
    }
}
