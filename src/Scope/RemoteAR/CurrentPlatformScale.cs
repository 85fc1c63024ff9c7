/*
 * Declares callbacks that supply the platform scale factor and device description strings.
 */
namespace Scope.RemoteAR
{
    public delegate float CurrentPlatformScale();
    public delegate string DeviceDescription();
}
