/*
 * Predicate deciding support from the device's AR platform, its capabilities and the current call
 * session.
 */
using Scope.Core.ARPlatform;

namespace Scope.Core
{
  public delegate bool IsSupportedCalculation ( PlatformType deviceARPlatform, IDeviceCapabilities deviceCapabilities, ICallSession callSession );
}
