/*
 * Names the AR platforms a device can use; explicit values 0 through 12 keep each member's integer
 * fixed if members are reordered.
 */
using System;

namespace Scope.Core.ARPlatform
{
  public enum PlatformType
  {
    NONE = 0,
    [ Obsolete ]
    VUFORIA = 1,
    [ Obsolete ]
    ODG = 2,
    [ Obsolete ]
    WIKITUDE = 3,
    ARFoundationPointCloud = 4,
    MSMIXEDREALITY = 5,
    MOCK = 6,
    [ Obsolete ]
    ARCORE = 7,
    [ Obsolete ]
    WIKITUDEMARKER = 8,
    WIKITUDEMARKERLESS = 9,
    [ Obsolete ]
    WIKITUDEMARKERLESSREALWEAR = 10,
    WIKITUDESWITCHABLE = 11,
    ARFoundationMesh = 12
  }
}
