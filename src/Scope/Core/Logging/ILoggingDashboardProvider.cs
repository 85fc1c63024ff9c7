/*
 * Supplies a string-to-string dictionary of dashboard values for logging.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Scope.Core.Logging
{
  public interface ILoggingDashboardProvider : IService
  {
    IDictionary<string, string> Dashboard { get; }
  }
}
