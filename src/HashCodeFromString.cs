using System.Text;

/// <summary>
/// A pseudo hash algorithm that takes a string and converts it into an int.
/// </summary>
internal static class HashCodeFromString
{
    public static int HashString(string str)
    {
        int hash = 0;
        byte[] encodedStr = System.Text.Encoding.ASCII.GetBytes(str);
        // Walks backwards, XORs each byte, adds its index, then rotates left 8 bits. Non-ASCII
        // characters become '?'.
        for (int i = encodedStr.Length - 1; i >= 0; i--)
        {
            hash ^= encodedStr[i];
            hash += i;
            hash = (hash << 8) | (byte)(hash >> 24);
        }
        return hash;
    }
}
