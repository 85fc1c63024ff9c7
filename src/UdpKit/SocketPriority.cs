namespace UdpKit {
    /// <summary>
    /// Rank of a response context's transport: UDP replies are Low, TCP replies High.
    /// </summary>
    public enum SocketPriority {
        Low = 0,
        High = 1
    }
}
