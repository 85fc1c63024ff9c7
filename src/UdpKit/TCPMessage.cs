namespace UdpKit {
    /// <summary>
    /// One TCP frame: a pooled buffer of which the first Size bytes are the payload.
    /// </summary>
    public struct TCPMessage {
        public int Size { get; set; }
        public byte[] Buffer { get; set; }
    }
}
