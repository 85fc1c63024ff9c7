// Stand-in for the error-report client (Sharpbrake.Client): config, notice building, and posting a notice as JSON over HTTP.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Runtime.Serialization;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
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

    /// <summary>Sends one JSON body to a URI; the default one posts with HttpClient.</summary>
    public interface IHttpRequestHandler
    {
        Task<HttpResponseMessage> PostAsync(string uri, string json);
    }

    public class HttpRequestHandler : IHttpRequestHandler
    {
        private static readonly HttpClient Client = new HttpClient();

        public Task<HttpResponseMessage> PostAsync(string uri, string json) =>
            Client.PostAsync(uri, new StringContent(json, Encoding.UTF8, "application/json"));
    }

    public class AirbrakeNotifier
    {
        private readonly AirbrakeConfig config;
        private readonly IHttpRequestHandler handler;

        public AirbrakeNotifier(AirbrakeConfig config, IHttpRequestHandler httpRequestHandler = null)
        {
            this.config = config ?? throw new ArgumentNullException(nameof(config));
            handler = httpRequestHandler ?? new HttpRequestHandler();
        }

        public Notice BuildNotice(Severity severity, string message) => Build(severity, null, message, null);

        public Notice BuildNotice(Severity severity, Exception exception, string message = null) =>
            Build(severity, exception?.GetType().FullName, message ?? exception?.Message,
                exception == null ? new List<Frame>() : Utils.GetBacktrace(new StackTrace(exception, true)));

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

        public async Task<AirbrakeResponse> NotifyAsync(Notice notice)
        {
            if (string.IsNullOrEmpty(config.ProjectId) || string.IsNullOrEmpty(config.ProjectKey))
                throw new Exception("Project Id and Project Key are required");
            if (notice == null)
                return new AirbrakeResponse { Status = RequestStatus.RequestError };
            if (Utils.IsIgnoredEnvironment(config.Environment, config.IgnoreEnvironments))
                return new AirbrakeResponse { Status = RequestStatus.Ignored };

            string uri = Utils.GetRequestUri(config.ProjectId, config.ProjectKey, config.Host);
            using (HttpResponseMessage message = await handler.PostAsync(uri, JsonConvert.SerializeObject(notice)))
            {
                string body = await message.Content.ReadAsStringAsync();
                var response = (message.IsSuccessStatusCode && body.Length > 0
                    ? JsonConvert.DeserializeObject<AirbrakeResponse>(body) : null) ?? new AirbrakeResponse();
                response.Status = message.StatusCode == HttpStatusCode.Created ? RequestStatus.Success
                    : message.IsSuccessStatusCode ? RequestStatus.Ignored : RequestStatus.RequestError;
                return response;
            }
        }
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
