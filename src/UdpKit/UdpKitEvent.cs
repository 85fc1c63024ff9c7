namespace UdpKit {
    /// <summary>
    /// Raises events of type T to whoever listens.
    /// </summary>
    public interface IEventRaiser<in T> {
        void Raise(T evt);
    }

    /// <summary>
    /// Base of events handled inside UdpKit.
    /// </summary>
    public abstract class UdpKitEvent {
    }

    /// <summary>
    /// Base of events passed on to the application.
    /// </summary>
    public abstract class ApplicationEvent {
    }

    /// <summary>
    /// The socket failed and can no longer be used.
    /// </summary>
    public class SocketFatalError : ApplicationEvent {
    }

    /// <summary>
    /// A send failed because the network is unreachable.
    /// </summary>
    public class SocketNoRouteToHost : UdpKitEvent {
    }
}
