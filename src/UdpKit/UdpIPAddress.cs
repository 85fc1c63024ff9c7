/*
 * Wraps a System.Net.IPAddress that is never null. Equals, GetHashCode and ToString defer to it,
 * and the == operators route through Equals, so instances of either class that hold equal
 * addresses are equal.
 */
using System;
using System.Net;
using System.Net.Sockets;

namespace UdpKit {
    /// <summary>
    /// An immutable IP address of either family; compares by value.
    /// </summary>
    public class UdpIPAddress : IEquatable<UdpIPAddress> {
        private readonly IPAddress address;

        public UdpIPAddress(IPAddress address) {
            // Null is rejected here, so every other member can use the address without a check.
            this.address = address ?? throw new ArgumentNullException(nameof(address));
        }

        public bool IsIPv4MappedToIPv6 => this.address.IsIPv4MappedToIPv6;

        public IPAddress ToIPAddress() {
            return this.address;
        }

        /// <summary>
        /// IPv4 addresses come back as UdpIPv4Address, all others as UdpIPAddress.
        /// </summary>
        public static UdpIPAddress FromIPAddress(IPAddress address) {
            return address.AddressFamily == AddressFamily.InterNetwork
                ? new UdpIPv4Address(address)
                : new UdpIPAddress(address);
        }

        public bool Equals(UdpIPAddress other) {
            // Compares the wrapped addresses and not the runtime types, so a UdpIPv4Address and a
            // UdpIPAddress that wrap the same IPv4 address are equal.
            return !ReferenceEquals(null, other) && this.address.Equals(other.address);
        }

        public override bool Equals(object obj) {
            return Equals(obj as UdpIPAddress);
        }

        public override int GetHashCode() {
            return this.address.GetHashCode();
        }

        public override string ToString() {
            return this.address.ToString();
        }

        public static bool operator ==(UdpIPAddress a, UdpIPAddress b) {
            // Two nulls are equal, and a null never equals an instance; otherwise Equals decides.
            return ReferenceEquals(a, null) ? ReferenceEquals(b, null) : a.Equals(b);
        }

        public static bool operator !=(UdpIPAddress a, UdpIPAddress b) {
            return !(a == b);
        }
    }

    /// <summary>
    /// An IPv4 address, e.g. a broadcast or unicast address of a nic.
    /// </summary>
    public class UdpIPv4Address : UdpIPAddress {
        public static readonly UdpIPv4Address Any = new UdpIPv4Address(IPAddress.Any);

        public UdpIPv4Address(IPAddress address) : base(address) {
            // The base constructor runs first, so a null address throws ArgumentNullException
            // before this family check is reached.
            if (address.AddressFamily != AddressFamily.InterNetwork) {
                throw new ArgumentException("Not an IPv4 address: " + address, nameof(address));
            }
        }
    }
}
