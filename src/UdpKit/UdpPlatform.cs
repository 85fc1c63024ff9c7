using System;
using System.Collections.Generic;
using UdpKit.Encryption;
using UdpKit.Interfaces.Socket;
using UdpKit.Threads;

namespace UdpKit {
    /// <summary>
    /// A descriptor of a nic's current interface state.
    /// </summary>
    public abstract class UdpPlatformInterface {
        /// <summary>
        /// All unicast addresses the nic is currently bound to.
        /// </summary>
        public abstract UdpIPAddress[] UnicastAddresses { get; }
    }

    /// <summary>
    /// Platform-specific services: sockets, timing, encryption, threads and network interfaces.
    /// </summary>
    public abstract class UdpPlatform : IUdpPlatform {
        /// <summary>
        /// Plain unicast UDP socket for peer traffic.
        /// </summary>
        public abstract IUdpNativeSocket CreateNativeUdpSocket();

        /// <summary>
        /// Socket for LAN discovery, sent to GetBroadcastAddress.
        /// </summary>
        public abstract IUdpNativeSocket CreateNativeBroadcastSocket(UdpEndPoint localEndpoint);
        public abstract ITcpNativeSocket CreateNativeTcpSocket(UdpEndPoint remoteEndpoint);

        /// <summary>
        /// Monotonic time in milliseconds used for timing.
        /// </summary>
        public abstract uint GetPrecisionTime();

        public virtual void EnableBroadcast() {
            //Nothing to do by default
        }

        public virtual void DisableBroadcast() {
            //Nothing to do by default
        }

        public abstract UdpIPv4Address GetBroadcastAddress();

        public abstract ISymmetricEncryptorFactory EncryptorFactory { get; }

        public abstract List<UdpPlatformInterface> GetNetworkInterfaces();

        public abstract IUdpThread CreateThread(string name, Action action);
    }
}
