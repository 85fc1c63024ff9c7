/*
 * Adds diagnostics to a JObject passed by ref, so it may be replaced, and posts feedback, logs and
 * exceptions, each returning a success flag.
 */
using System;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;

namespace Scope.Core.Logging
{
  public interface IDiagnosticsLogProvider : IService
  {
    void AppendDiagnosticsLog( ref JObject data );
    Task<bool> PostDismissedFeedback( string comment );
    Task<bool> PostNegativeFeedback( string comment );
    Task<bool> PostScopeLogs( string type, string comment );
    Task<bool> PostExceptionLogs( Exception exception );
  }
}
