/*
 * Thickness steps centered on Medium at zero, so Small is negative and the larger sizes are
 * positive.
 */
using UnityEngine;

namespace Scope.Core
{
  public enum PresetThickness
  {
    Small = -1,
    Medium = 0,
    Large = 1,
    ExtraLarge = 2
  }
}
