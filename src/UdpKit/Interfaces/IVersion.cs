using System;

namespace UdpKit.Interfaces {
    /// <summary>
    /// An application version, comparable with another version or a version string.
    /// </summary>
    public interface IVersion : IComparable, IComparable<IVersion>, IComparable<string> {
    }
}
