/*
 * Exposes the call quality score and round-trip time, a score change event, and a way to send the
 * call log.
 */
using System;

namespace Scope.Core.NetworkServices
{
  public interface ICallQualityMonitor : IService
  {
    event EventHandler<double> CallQualityChange;
    double CallQualityScore { get; }
    double RoundTripTime { get; }
    void SendCallLog();
  }
}
