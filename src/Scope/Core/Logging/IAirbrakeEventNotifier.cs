/*
 * Reports errors, exceptions and messages at a Sharpbrake severity to Airbrake, with a settable
 * logging dashboard provider.
 */
using Sharpbrake.Client.Model;
using System;
using UnityEngine;

namespace Scope.Core.Logging
{
  public interface IAirbrakeEventNotifier : IService
  {
    ILoggingDashboardProvider DashboardProvider { get; set; }
    void NotifyAirbrakeOfError(string message);
    void NotifyAirbrakeOfException(string type, Exception exception, string prependMessage);
    void NotifyAirbrake(Severity severity, string type, string message);
  }
}
