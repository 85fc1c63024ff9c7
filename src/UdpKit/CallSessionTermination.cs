namespace UdpKit {
    /// <summary>
    /// Why a call session ended: ended by a peer, cancelled by the caller before an answer, or
    /// rejected by the callee.
    /// </summary>
    public enum CallSessionTermination {
        Ended = 0,
        Cancelled = 1,
        Rejected = 2
    }
}
