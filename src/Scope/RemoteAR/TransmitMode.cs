/*
 * Transmit modes for networked state: Normal or LowBandwidth.
 */
namespace Scope.RemoteAR
{
    public enum TransmitMode
    {
        Normal,
        LowBandwidth
    }
}
