/*
 * A located service instance with a settable error and an event for status changes.
 */
using System;

namespace Scope.Core.NetworkServices
{
    public interface IServiceInstance : IServiceLocation
    {
        event EventHandler OnStatusChange;
        IServiceError Error { get; set; }
    }
}
