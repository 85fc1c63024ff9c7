/*
 * Fixed color choices, numbered 0 to 4 in declaration order.
 */
using UnityEngine;

namespace Scope.Core
{
  public enum PresetColor
  {
    Blue,
    Orange,
    Green,
    Turquoise,
    Red
  }
}
