// Stand-in for the error-report client (Sharpbrake.Client): config and notice building.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.Serialization;
using Sharpbrake.Client.Model;

namespace Sharpbrake.Client
{
    public class AirbrakeConfig
    {
        /// <summary>Where notices go: the AIRBRAKE_HOST environment variable, else a report server on this machine.</summary>
        public static string DefaultHost =>
            System.Environment.GetEnvironmentVariable("AIRBRAKE_HOST") is string h && h.Length > 0 ? h : "http://127.0.0.1:8081";

        public string ProjectId { get; set; }
        public string ProjectKey { get; set; }
        public string Environment { get; set; }
        public string AppVersion { get; set; }
        /// <summary>
        /// In this stub the default host comes from the AIRBRAKE_HOST environment variable, with a
        /// server on this machine as the fallback; the real client's default is the public
        /// service's API host.
        /// </summary>
        public string Host { get; set; } = DefaultHost;
        public IList<string> IgnoreEnvironments { get; set; } = new List<string>();
    }

    public enum RequestStatus { Success, RequestError, Ignored }

    [DataContract]
    public class AirbrakeResponse
    {
        [DataMember(Name = "id")] public string Id { get; set; }
        [DataMember(Name = "url")] public string Url { get; set; }
        public RequestStatus Status { get; set; }
    }

    public interface IHttpRequestHandler
    {
    }

    public class AirbrakeNotifier
    {
        private readonly AirbrakeConfig config;

        public AirbrakeNotifier(AirbrakeConfig config, IHttpRequestHandler httpRequestHandler = null)
        {
            // The httpRequestHandler argument is ignored in this stub. The real notifier sends
            // notices through that handler, or through a default one it builds from the config.
            this.config = config ?? throw new ArgumentNullException(nameof(config));
        }

        public Notice BuildNotice(Severity severity, string message) => Build(severity, null, message, null);

        public Notice BuildNotice(Severity severity, Exception exception, string message = null) =>
            Build(severity, exception?.GetType().FullName, message ?? exception?.Message,
                exception == null ? new List<Frame>() : Utils.GetBacktrace(new StackTrace(exception, true)));

        /// <summary>
        /// Notices built here name a fixed notifier and version, where the real notifier reports
        /// its own package name and version.
        /// </summary>
        private Notice Build(Severity severity, string type, string message, IList<Frame> backtrace) => new Notice
        {
            Errors = new List<ErrorEntry> { new ErrorEntry { Type = type, Message = message, Backtrace = backtrace } },
            Context = new Context
            {
                Notifier = new NotifierInfo { Name = "error-report-stand-in", Version = "1.0" },
                EnvironmentName = config.Environment,
                AppVersion = config.AppVersion,
                Severity = severity.ToString().ToLowerInvariant(),
                Os = System.Environment.OSVersion.ToString(),
                Hostname = System.Environment.MachineName,
                Language = "C#"
            }
        };
    }

    public static class Utils
    {
        public static string GetRequestUri(string projectId, string projectKey, string host)
        {
            if (string.IsNullOrEmpty(host)) host = AirbrakeConfig.DefaultHost;
            return $"{host.TrimEnd('/')}/api/v3/projects/{projectId}/notices?key={Uri.EscapeDataString(projectKey ?? "")}";
        }

        public static bool IsIgnoredEnvironment(string environment, IList<string> ignoredEnvironments) =>
            !string.IsNullOrEmpty(environment) && ignoredEnvironments != null &&
            ignoredEnvironments.Any(e => string.Equals(e, environment, StringComparison.OrdinalIgnoreCase));

        public static IList<Frame> GetBacktrace(StackTrace stackTrace) =>
            (stackTrace.GetFrames() ?? new StackFrame[0]).Select(f =>
            {
                var method = f.GetMethod();
                return new Frame
                {
                    File = f.GetFileName() ?? method?.DeclaringType?.Assembly.GetName().Name ?? "unknown",
                    Line = f.GetFileLineNumber(),
                    Column = f.GetFileColumnNumber(),
                    Function = method == null ? "unknown" : $"{method.DeclaringType?.FullName}.{method.Name}"
                };
            }).ToList();

        /// <summary>Cuts every value longer than maxLength down to maxLength characters.</summary>
        public static IDictionary<string, string> TruncateParameters(IDictionary<string, string> parameters, int maxLength) =>
            parameters?.ToDictionary(p => p.Key,
                p => p.Value != null && p.Value.Length > maxLength ? p.Value.Substring(0, maxLength) : p.Value);
    }
}
