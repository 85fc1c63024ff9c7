using UnityEngine;

namespace Scope.Core.Collections
{
  /// <summary>
  /// Used with the PrioritizedQueueCollection
  /// </summary>
  public enum QueuePriority
  {
    /// <summary>
    /// Declaration order is the priority order: Critical is 0 and Low is 3.
    /// </summary>
    Critical,
    High,
    Medium,
    Low
  }
}
