using System;
using System.Net;
using System.Net.Sockets;

namespace UdpKit {
    /// <summary>
    /// An address and port. default(UdpEndPoint) has no address and converts like Any.
    /// </summary>
    public struct UdpEndPoint : IEquatable<UdpEndPoint> {
        public static readonly UdpEndPoint Any = new UdpEndPoint(UdpIPv4Address.Any, 0);

        public UdpIPAddress Address { get; }
        public ushort Port { get; }

        public UdpEndPoint(UdpIPAddress address, ushort port) {
            this.Address = address;
            this.Port = port;
        }

        public static UdpEndPoint ConvertEndPoint(EndPoint endPoint) {
            var ip = (IPEndPoint)endPoint;
            return new UdpEndPoint(UdpIPAddress.FromIPAddress(ip.Address), (ushort)ip.Port);
        }

        /// <summary>
        /// mapToV6 turns an IPv4 address into its IPv4-mapped IPv6 form (the IPv4 any-address into
        /// the IPv6 any-address) for use on a dual-stack socket.
        /// </summary>
        public static IPEndPoint ConvertEndPoint(UdpEndPoint endPoint, bool mapToV6) {
            IPAddress address = endPoint.Address?.ToIPAddress() ?? IPAddress.Any;
            if (mapToV6 && address.AddressFamily == AddressFamily.InterNetwork) {
                address = address.Equals(IPAddress.Any) ? IPAddress.IPv6Any : address.MapToIPv6();
            }
            return new IPEndPoint(address, endPoint.Port);
        }

        /// <summary>
        /// An IPv4-mapped IPv6 address (::ffff:a.b.c.d) becomes the plain IPv4 address; any other
        /// endpoint is returned unchanged.
        /// </summary>
        public static UdpEndPoint ReMapIPV4MappedIPV6Address(UdpEndPoint endPoint) {
            if (endPoint.Address != null && endPoint.Address.IsIPv4MappedToIPv6) {
                return new UdpEndPoint(new UdpIPv4Address(endPoint.Address.ToIPAddress().MapToIPv4()), endPoint.Port);
            }
            return endPoint;
        }

        public bool Equals(UdpEndPoint other) {
            return this.Port == other.Port && this.Address == other.Address;
        }

        public override bool Equals(object obj) {
            return obj is UdpEndPoint other && Equals(other);
        }

        public override int GetHashCode() {
            unchecked {
                return ((this.Address?.GetHashCode() ?? 0) * 397) ^ this.Port;
            }
        }

        public override string ToString() {
            return this.Address?.ToIPAddress().AddressFamily == AddressFamily.InterNetworkV6
                ? $"[{this.Address}]:{this.Port}"
                : $"{this.Address}:{this.Port}";
        }

        public static bool operator ==(UdpEndPoint a, UdpEndPoint b) {
            return a.Equals(b);
        }

        public static bool operator !=(UdpEndPoint a, UdpEndPoint b) {
            return !a.Equals(b);
        }
    }
}
