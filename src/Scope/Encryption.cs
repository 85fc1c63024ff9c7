/*
 * Encrypts and decrypts byte arrays with AES in CBC mode and PKCS7 padding. Encryption is a public
 * facade that forwards each call to the internal EncryptionImplementation. Encrypt makes a fresh
 * random IV on every call and puts it in front of the ciphertext. Decrypt reads the IV back from
 * those first 16 bytes, so Encrypt's output is what Decrypt expects under the same key.
 */
using System;
using System.Security.Cryptography;
using System.IO;
using System.Text;

namespace Scope {
    public static class Encryption {
        static string ByteArrayToString(byte[] ba)
        {
            StringBuilder hex = new StringBuilder(ba.Length * 2);
            foreach (byte b in ba)
                hex.AppendFormat("{0:x2}", b);
            return hex.ToString();
        }

        public static byte[] Encrypt(byte[] key, byte[] input)
        {
            return EncryptionImplementation.Encrypt(key, input);
        }

        public static byte[] Decrypt(byte[] key, byte[] data)
        {
            return EncryptionImplementation.Decrypt(key, data);
        }
    }
    static class EncryptionImplementation {
        /// <summary>
        /// Length in bytes of the IV prefix, which matches the 128-bit block size.
        /// </summary>
        const int IV_SIZE = 16;

        public static byte[] Encrypt(byte[] key, byte[] input)
        {
            byte[] encryptedData = new byte[0];

            using (RijndaelManaged rijndaelManaged = new RijndaelManaged())
            {
                rijndaelManaged.Mode = CipherMode.CBC;
                rijndaelManaged.Padding = PaddingMode.PKCS7;
                rijndaelManaged.KeySize = 256;
                rijndaelManaged.BlockSize = 128;
                rijndaelManaged.Key = key;
                rijndaelManaged.GenerateIV(); // This becomes the new IV, placed in front of the encrypted data.

                var encryptor = rijndaelManaged.CreateEncryptor(rijndaelManaged.Key, rijndaelManaged.IV);
                using (var outputMemoryStream = new MemoryStream())
                {
                    using (var cs = new CryptoStream(outputMemoryStream, encryptor, CryptoStreamMode.Write))
                    {

                        cs.Write(input, 0, input.Length);
                        // Writes the final padded block; without it the last block of ciphertext
                        // would be missing. Example: 20 input bytes pad to 32, so the result is 48
                        // bytes including the IV.
                        cs.FlushFinalBlock();

                        // Rewinds the stream before reading it back. The read happens inside the
                        // CryptoStream block because disposing the CryptoStream also closes the
                        // MemoryStream.
                        outputMemoryStream.Position = 0;
                        encryptedData = new byte[outputMemoryStream.Length + IV_SIZE];
                        Buffer.BlockCopy(rijndaelManaged.IV, 0, encryptedData, 0, IV_SIZE);
                        outputMemoryStream.Read(encryptedData, IV_SIZE, encryptedData.Length - IV_SIZE);
                    }
                }

                return encryptedData;
            }
        }

        public static byte[] Decrypt(byte[] key, byte[] data)
        {
            using (RijndaelManaged rijndaelManaged = new RijndaelManaged())
            {
                rijndaelManaged.Mode = CipherMode.CBC;
                rijndaelManaged.Padding = PaddingMode.PKCS7;
                rijndaelManaged.KeySize = 256;
                rijndaelManaged.BlockSize = 128;
                rijndaelManaged.Key = key;

                byte[] iv = new byte[IV_SIZE];
                // The first 16 bytes are the IV that Encrypt wrote; data shorter than that makes
                // BlockCopy throw.
                Buffer.BlockCopy(data, 0, iv, 0, IV_SIZE);

                rijndaelManaged.IV = iv;

                var decryptor = rijndaelManaged.CreateDecryptor(rijndaelManaged.Key, rijndaelManaged.IV);
                using (var outputMemoryStream = new MemoryStream())
                {
                    using (var cs = new CryptoStream(outputMemoryStream, decryptor, CryptoStreamMode.Write))
                    {
                        cs.Write(data, IV_SIZE, data.Length - IV_SIZE);
                        // Strips the PKCS7 padding; invalid padding raises a
                        // CryptographicException here.
                        cs.FlushFinalBlock();
                        outputMemoryStream.Position = 0;
                        // The plaintext length is the ciphertext length minus the padding, so it
                        // is read from the stream rather than computed.
                        var decryptedData = new byte[outputMemoryStream.Length];
                        outputMemoryStream.Read(decryptedData, 0, decryptedData.Length);
                        return decryptedData;
                    }
                }
            }
        }
        
    }
}
