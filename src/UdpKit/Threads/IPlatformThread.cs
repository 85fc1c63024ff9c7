using System;

namespace UdpKit.Threads {
    /// <summary>
    /// Creates platform threads that run action once started.
    /// </summary>
    public interface IPlatformThread {
        IUdpThread CreateThread(string name, Action action);
    }
}
