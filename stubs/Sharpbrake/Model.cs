// Stand-in for the error-report client's notice model (Sharpbrake.Client.Model): the JSON body of one report.
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Sharpbrake.Client.Model
{
    public enum Severity { Debug, Info, Notice, Warning, Error, Critical, Alert, Emergency }

    [JsonObject(ItemNullValueHandling = NullValueHandling.Ignore)]
    public class Notice
    {
        [JsonProperty("errors")] public IList<ErrorEntry> Errors { get; set; }
        [JsonProperty("context")] public Context Context { get; set; }
        [JsonProperty("environment")] public IDictionary<string, string> EnvironmentVars { get; set; }
        [JsonProperty("session")] public IDictionary<string, string> Session { get; set; }
        [JsonProperty("params")] public IDictionary<string, string> Params { get; set; }
    }

    [JsonObject(ItemNullValueHandling = NullValueHandling.Ignore)]
    public class ErrorEntry
    {
        [JsonProperty("type")] public string Type { get; set; }
        [JsonProperty("message")] public string Message { get; set; }
        [JsonProperty("backtrace")] public IList<Frame> Backtrace { get; set; }
    }

    [JsonObject(ItemNullValueHandling = NullValueHandling.Ignore)]
    public class Frame
    {
        [JsonProperty("file")] public string File { get; set; }
        [JsonProperty("line")] public int Line { get; set; }
        [JsonProperty("column")] public int Column { get; set; }
        [JsonProperty("function")] public string Function { get; set; }
    }

    [JsonObject(ItemNullValueHandling = NullValueHandling.Ignore)]
    public class Context
    {
        [JsonProperty("notifier")] public NotifierInfo Notifier { get; set; }
        [JsonProperty("environment")] public string EnvironmentName { get; set; }
        [JsonProperty("version")] public string AppVersion { get; set; }
        [JsonProperty("severity")] public string Severity { get; set; }
        [JsonProperty("os")] public string Os { get; set; }
        [JsonProperty("hostname")] public string Hostname { get; set; }
        [JsonProperty("language")] public string Language { get; set; }
    }

    public class NotifierInfo
    {
        [JsonProperty("name")] public string Name { get; set; }
        [JsonProperty("version")] public string Version { get; set; }
    }
}
