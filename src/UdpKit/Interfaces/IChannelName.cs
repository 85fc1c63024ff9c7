namespace UdpKit.Interfaces {
    /// <summary>
    /// A data channel: numeric id on the wire, name for display.
    /// </summary>
    public interface IChannelName {
        int Id { get; }
        string Name { get; }
    }
}
