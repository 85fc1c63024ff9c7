using System;
using System.Security.Cryptography;
using System.Text;

namespace Scope.Core
{
    /// <summary>
    /// A class which can be applied to strings which adds useful methods for working with strings.
    /// </summary>
    public static class StringExtension
    {
        /// <summary>
        /// A way to truncate a string nicely.
        /// </summary>
        /// <param name="orignial">The normal string.</param>
        /// <param name="length">The length that you want to truncate to.</param>
        /// <returns>The truncated string.</returns>
        public static string Truncate(this string orignial, uint length)
        {
            // A null string throws here. Convert.ToInt32 cannot overflow, since length is below
            // Length at this point. "abcdef".Truncate(3) gives "abc".
            if (orignial.Length > length)
            {
                return orignial.Substring(0, Convert.ToInt32(length));
            }
            return orignial;
        }

        /// <summary>
        /// Replaces new lines with a space, so the UI will look the same as what is in work links instead of cutting off after the first new line.
        /// </summary>
        /// <param name="orignial">The original string.</param>
        /// <returns>The new line converted in to space string.</returns>
        public static string ReplaceNewLinesWithSpaces(this string orignial)
        {
            // Carriage returns are dropped before newlines are replaced, so "a\r\nb" becomes "a b"
            // with a single space.
            return orignial.Replace("\r", "").Replace("\n", " ");
        }

        /// <summary>
        /// Gets the ToString of the object, or a default string if the object is null.
        /// </summary>
        /// <param name="o">The object you want the string of.</param>
        /// <param name="defaultString">The default string if it's null.</param>
        /// <returns>The string output, or NULL by default.</returns>
        public static string ToStringOrDefault(this object o, string defaultString = "[NULL]")
        {
            // Both a null object and a ToString that returns null give defaultString.
            return o?.ToString() ?? defaultString;
        }

        /// <summary>
        /// Takes the MD5 Hash of an Input string. 
        /// </summary>
        /// <param name="input">Input string to convert to MD5</param>
        /// <returns>MD5 of Input String - Note this is is not meant to be secure.</returns>
        public static string ToMD5(this string input)
        {
            //This is not to be considered secure, but will be used for keepin track of hashes for checksums
            using (MD5 md5Hash = MD5.Create())
            {
                // ASCII encoding turns every non-ASCII character into '?', so strings that differ
                // only in those characters get the same hash.
                var data = Encoding.ASCII.GetBytes(input);
                byte[] hashBytes = md5Hash.ComputeHash(data);

                StringBuilder returnHash = new StringBuilder();
                for (int i = 0; i < hashBytes.Length; i++)
                {
                    // Upper-case hex, two characters per byte: 16 bytes give 32 characters.
                    returnHash.Append(hashBytes[i].ToString("X2"));
                }
                return returnHash.ToString();
            }
        }
    }
}
