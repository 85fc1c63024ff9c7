namespace UdpKit {
    /// <summary>
    /// Byte helpers for the two-byte TCP frame length, most significant byte first.
    /// </summary>
    public static class UdpMath {
        public static int ShortFromBytes(byte[] bytes) {
            return (bytes[0] << 8) | bytes[1];
        }

        public static void CopyShortTo(ushort value, byte[] bytes) {
            bytes[0] = (byte)(value >> 8);
            bytes[1] = (byte)value;
        }
    }
}
