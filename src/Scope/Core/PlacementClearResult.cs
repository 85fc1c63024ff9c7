/*
 * Choice after clearing placement: keep the existing one or start over.
 */
using UnityEngine;

namespace Scope.Core
{
  public enum PlacementClearResult
  {
    UseExisting,
    StartOver
  }
}
