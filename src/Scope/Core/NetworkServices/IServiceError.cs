/*
 * Service error with a severity from None up to Critical, a description, a settable time and
 * count, and a ShouldRetry check that is judged against a supplied time provider.
 */
using System;

namespace Scope.Core.NetworkServices
{

    public enum ServiceErrorServerity
    {
        None,
        Minor,
        Major,
        Critical
    }

    public interface IServiceError
    {
        ServiceErrorServerity ErrorServerity { get; }
        string Description { get; }
        DateTime DateTime { get; set; }
        int Count { get; set; }
        bool ShouldRetry(ITimeProvider dateTimeProvider);
    }
}
