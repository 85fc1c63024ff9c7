namespace UdpKit.Threads {
    /// <summary>
    /// A platform thread created unstarted; ID identifies it in logs.
    /// </summary>
    public interface IUdpThread {
        int ID { get; }
        void Start();
    }
}
