using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Threading;
using UdpKit.Encryption;
using UdpKit.Interfaces.Socket;
using UdpKit.Threads;

namespace UdpKit {
    /// <summary>
    /// The platform over System.Net.Sockets: dual-stack UDP where the OS has IPv6, framed TCP,
    /// background threads and a stopwatch clock.
    /// </summary>
    public class DotNetPlatform : UdpPlatform {
        private readonly Stopwatch clock = Stopwatch.StartNew();

        public override IUdpNativeSocket CreateNativeUdpSocket() {
            return Socket.OSSupportsIPv6 ? new IPv6UdpDotNetSocket() : new IPv4UdpDotNetSocket();
        }

        /// <summary>
        /// The socket is bound to localEndpoint; a failed bind is left in its Error.
        /// </summary>
        public override IUdpNativeSocket CreateNativeBroadcastSocket(UdpEndPoint localEndpoint) {
            var socket = new BroadcastUdpDotNetSocket();
            socket.Bind(localEndpoint);
            return socket;
        }

        public override ITcpNativeSocket CreateNativeTcpSocket(UdpEndPoint remoteEndpoint) {
            return new DotNetTcpSocket(remoteEndpoint, this);
        }

        public override uint GetPrecisionTime() {
            return (uint)this.clock.ElapsedMilliseconds;
        }

        /// <summary>
        /// The directed broadcast address of the first nic that is up with an IPv4 address and
        /// mask (e.g. 192.168.1.20/24 gives 192.168.1.255); 255.255.255.255 when there is none.
        /// </summary>
        public override UdpIPv4Address GetBroadcastAddress() {
            var unicast = NetworkInterface.GetAllNetworkInterfaces()
                .Where(n => n.OperationalStatus == OperationalStatus.Up && n.NetworkInterfaceType != NetworkInterfaceType.Loopback)
                .SelectMany(n => n.GetIPProperties().UnicastAddresses)
                .FirstOrDefault(a => a.Address.AddressFamily == AddressFamily.InterNetwork && a.IPv4Mask != null);
            if (unicast == null) {
                return new UdpIPv4Address(IPAddress.Broadcast);
            }
            var address = unicast.Address.GetAddressBytes();
            var mask = unicast.IPv4Mask.GetAddressBytes();
            for (int i = 0; i < address.Length; i++) {
                address[i] |= (byte)~mask[i];
            }
            return new UdpIPv4Address(new IPAddress(address));
        }

        /// <summary>
        /// No encryptor: nothing in the project encrypts UdpKit traffic.
        /// </summary>
        public override ISymmetricEncryptorFactory EncryptorFactory => null;

        public override List<UdpPlatformInterface> GetNetworkInterfaces() {
            return NetworkInterface.GetAllNetworkInterfaces()
                .Where(n => n.OperationalStatus == OperationalStatus.Up)
                .Select(n => (UdpPlatformInterface)new DotNetInterface(n))
                .ToList();
        }

        public override IUdpThread CreateThread(string name, Action action) {
            return new DotNetThread(name, action);
        }

        private class DotNetInterface : UdpPlatformInterface {
            private readonly UdpIPAddress[] addresses;

            public DotNetInterface(NetworkInterface nic) {
                this.addresses = nic.GetIPProperties().UnicastAddresses
                    .Select(a => UdpIPAddress.FromIPAddress(a.Address)).ToArray();
            }

            public override UdpIPAddress[] UnicastAddresses => this.addresses;
        }
    }

    /// <summary>
    /// A background thread, so a reader left running does not keep the process alive.
    /// </summary>
    public class DotNetThread : IUdpThread {
        private readonly Thread thread;

        public DotNetThread(string name, Action action) {
            this.thread = new Thread(new ThreadStart(action)) { Name = name, IsBackground = true };
        }

        public int ID => this.thread.ManagedThreadId;

        public void Start() {
            this.thread.Start();
        }
    }
}
