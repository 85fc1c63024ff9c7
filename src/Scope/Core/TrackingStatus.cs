/*
 * Tracking quality stored in one byte, from BAD at 0 to GOOD at 2.
 */
using UnityEngine;

namespace Scope.Core
{
  public enum TrackingStatus : byte
  {
    BAD,
    OKAY,
    GOOD
  }
}
