using System;

namespace Scope.Core
{
  /// <summary>
  /// Keeps track of the maintained session data.
  /// </summary>
  public interface IScenarioSessionDescription
  {
    IScenarioDescription Scenario { get; }
    bool IsNewSession { get; }
    Guid Guid { get; set; }
    string LastUser { get; }
    DateTime LastAccessedDate { get; }
    int LastAccessedStepId { get; }
    /// <summary>
    /// One-based, so the first step has position 1. Subtract 1 before indexing a zero-based step
    /// list.
    /// </summary>
    int LastAccessedStepPosition { get; } // One-based indexing
    int TotalSteps { get; }
  }
}
