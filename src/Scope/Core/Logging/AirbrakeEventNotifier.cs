/*
 * Reports errors to Airbrake and installs itself as Unity's log handler. Initialize builds the
 * AirbrakeConfig and a ScopeAirbrakeNotifier, saves the previous Unity handler and subscribes to
 * AppDomain unhandled exceptions. Logged exceptions are sent to Airbrake and then passed on to the
 * previous handler; plain log messages are only passed on. Every reporting path recomputes the
 * environment before building a notice, and NotifyAirbrake attaches the dashboard as session data
 * when a provider is set.
 */
using Sharpbrake.Client;
using Sharpbrake.Client.Model;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using UnityEngine;
using System.Reflection;
using Scope.RemoteAR;

namespace Scope.Core.Logging
{
  public class AirbrakeEventNotifier : ILogHandler, IAirbrakeEventNotifier, IService, IServiceImplementer
  {
    private const string EditorEnvironment = "Editor";
    private const string OnPremEnvironment = "OnPrem";
    private const string DevelopmentEnvironment = "Development";
    private const string ProductionEnvironment = "Production";
    private const string DevelopmentProjectId = "<DEVELOPMENT_PROJECT_ID>";
    private const string DevelopmentProjectKey = "<DEVELOPMENT_PROJECT_KEY>";
    private const string ProductionProjectId = "<PRODUCTION_PROJECT_ID>";
    private const string ProductionProjectKey = "<PRODUCTION_PROJECT_KEY>";

    private const bool LogErrors = false;
    /// <summary>
    /// StackTrace(1) skips the frame of the reporting method itself, so the backtrace starts at its
    /// caller.
    /// </summary>
    private const int StackFramesToDiscard = 1; // when logging an error deeper in our stack we want to see where the error occurred 

    private ScopeAirbrakeNotifier airbrake;
    private AirbrakeConfig airbrakeConfig;
    /// <summary>
    /// Handler that was active before this one was installed. Log calls are forwarded to it so
    /// Unity's normal output still happens.
    /// </summary>
    private ILogHandler previousHandler;

    private readonly IBuildInformation buildInformation;
    private readonly IWWWFactory wwwFactory;

    /// <summary>
    /// Optional. When set, its Dashboard is copied into each outgoing notice's Session.
    /// </summary>
    public ILoggingDashboardProvider DashboardProvider { get; set; }

    /// <summary>
    /// Release builds from CI use the production project credentials and all other builds the
    /// development ones. The environment comes from GetEnvironment.
    /// </summary>
    public AirbrakeEventNotifier(IBuildInformation buildInformation, IWWWFactory wwwFactory)
    {
      this.buildInformation = buildInformation ?? throw new ArgumentNullException(nameof(buildInformation));
      this.wwwFactory = wwwFactory ?? throw new ArgumentNullException(nameof(wwwFactory));

      string projectId = buildInformation.IsCIReleaseBuild ? ProductionProjectId : DevelopmentProjectId;
      string projectKey = buildInformation.IsCIReleaseBuild ? ProductionProjectKey : DevelopmentProjectKey;
      string environment = GetEnvironment();

      Initialize(projectId, projectKey, environment);
    }

    /// <summary>
    /// This constructor leaves buildInformation null, so GetEnvironment treats the build as a
    /// release build. Reports then use Production unless running in the Editor or against an
    /// on-prem endpoint.
    /// </summary>
    public AirbrakeEventNotifier(string airbrakeProjectId, string airbrakeProjectKey, IWWWFactory wwwFactory)
    {
      this.wwwFactory = wwwFactory ?? throw new ArgumentNullException(nameof(wwwFactory));

      Initialize(airbrakeProjectId, airbrakeProjectKey, ProductionEnvironment);
    }

    /// <summary>
    /// Reports a bare message with type Debug.LogError and a backtrace taken from the current call
    /// stack.
    /// </summary>
    public void NotifyAirbrakeOfError(string message)
    {
      airbrakeConfig.Environment = GetEnvironment();
      Notice notice = airbrake.BuildNotice(Severity.Error, message);
      notice.Errors[0].Type = "Debug.LogError";
      notice.Errors[0].Backtrace = Utils.GetBacktrace(new StackTrace(StackFramesToDiscard));
      NotifyAirbrake(notice);
    }

    public void NotifyAirbrakeOfException(string type, Exception exception, string prependMessage)
    {
      airbrakeConfig.Environment = GetEnvironment();
      // For example, the prefix "Upload failed" with an exception "a" wrapping "b" gives "Upload
      // failed [0] - a; [1] - b; ".
      string msgToLog = prependMessage + " " + BuildFlattenedExceptionMessage(exception).ToString();
      Notice notice = airbrake.BuildNotice(Severity.Error, exception, msgToLog);
      notice.Errors[0].Type = type;
      NotifyAirbrake(notice);
    }

    public void NotifyAirbrake(Severity severity, string type, string message)
    {
      this.airbrakeConfig.Environment = GetEnvironment();
      Notice notice = airbrake.BuildNotice(severity, message);
      notice.Errors[0].Type = type;
      notice.Errors[0].Backtrace = Utils.GetBacktrace(new StackTrace(StackFramesToDiscard));
      NotifyAirbrake(notice);
    }

    private void Initialize(string projectId, string projectKey, string environment)
    {
      // IgnoreEnvironments makes ScopeAirbrakeNotifier drop notices whose environment is OnPrem or
      // Editor without sending them.
      airbrakeConfig = new AirbrakeConfig
      {
        ProjectId = projectId,
        ProjectKey = projectKey,
        Environment = environment,
        AppVersion = Scope.RemoteAR.Version.Current.ToString(),
        IgnoreEnvironments = new List<string>
        {
          OnPremEnvironment,
          EditorEnvironment
        }
      };

      airbrake = new ScopeAirbrakeNotifier(airbrakeConfig, wwwFactory);

      // Saved before the replacement so that LogFormat and LogException can forward to it.
      previousHandler = UnityEngine.Debug.unityLogger.logHandler;
      UnityEngine.Debug.unityLogger.logHandler = this;

      HookupEvents();
    }

    /// <summary>
    /// Leaves both the log handler and the unhandled-exception subscription in place.
    /// </summary>
    public void CleanUp()
    {
      // no-op
    }

    /// <summary>
    /// Editor takes precedence over every other case. Otherwise release builds map to Production
    /// and all others to Development, and an on-prem endpoint overrides both. A null
    /// buildInformation counts as a release build.
    /// </summary>
    private string GetEnvironment()
    {
      if (Application.isEditor)
      {
        return EditorEnvironment;
      }
      else
      {
        string env = (buildInformation?.IsReleaseBuild ?? true) ? ProductionEnvironment : DevelopmentEnvironment;
        if (EndpointIsOnPrem())
        {
          env = OnPremEnvironment;
        }
        return env;
      }
    }

    /// <summary>
    /// An endpoint is on-prem only when a custom API URL is configured and that URL is neither the
    /// fixed CMS URL nor contains the fixed domain suffix, compared case-insensitively.
    /// </summary>
    private bool EndpointIsOnPrem()
    {
      if (Endpoints.MODE != Endpoints.APIMode.CUSTOM_API_URL)
      {
        return false;
      }
      if (String.Compare(Endpoints.CUSTOM_API_URL, "https://cms.vendor.example", StringComparison.OrdinalIgnoreCase) == 0)
      {
        return false;
      }
      if (Endpoints.CUSTOM_API_URL.IndexOf(".vendor.example", StringComparison.OrdinalIgnoreCase) >= 0)
      {
        return false;
      }
      return true;
    }

    private void HookupEvents()
    {
      AppDomain.CurrentDomain.UnhandledException += OnUnhandledException;
    }

    private void OnUnhandledException(object sender, UnhandledExceptionEventArgs e)
    {
      airbrakeConfig.Environment = GetEnvironment();
      // ExceptionObject need not be an Exception. In that case the as-cast hands null to
      // BuildNotice.
      Notice notice = airbrake.BuildNotice(Severity.Critical, e.ExceptionObject as Exception);
      NotifyAirbrake(notice);
    }

    /// <summary>
    /// Plain log messages, LogError included, never reach Airbrake here; they only go to the
    /// previous handler.
    /// </summary>
    public void LogFormat(LogType logType, UnityEngine.Object context, string format, params object[] args)
    {
      previousHandler?.LogFormat(logType, context, format, args);
    }

    public void LogException(Exception exception, UnityEngine.Object context)
    {
      airbrakeConfig.Environment = GetEnvironment();

      // This gives three cases. A TargetInvocationException with an inner exception is reported as
      // Critical under the inner exception's type name. An exception that was never thrown has a
      // null StackTrace, so it gets the current stack as its backtrace. Any other exception keeps
      // its own trace.
      string msgToLog = BuildFlattenedExceptionMessage(exception).ToString();
      Notice notice;
      if (exception is TargetInvocationException && exception.InnerException != null)
      {
        notice = airbrake.BuildNotice(Severity.Critical, exception);
        notice.Errors[0].Message = msgToLog;
        notice.Errors[0].Type = exception.InnerException.GetType().FullName;
      }
      else if (exception.StackTrace == null)
      {
        notice = airbrake.BuildNotice(Severity.Error, exception, msgToLog);
        notice.Errors[0].Backtrace = Utils.GetBacktrace(new StackTrace(StackFramesToDiscard));
      }
      else
      {
        notice = airbrake.BuildNotice(Severity.Error, exception, msgToLog);
      }

      if (notice != null)
      {
        NotifyAirbrake(notice);
      }

      // Forwarded after notifying so the exception still shows up in Unity's own log output.
      previousHandler?.LogException(exception, context);
    }

    // Don't use a global StringBuilder instance due to race conditions
    private StringBuilder BuildFlattenedExceptionMessage(Exception exception, StringBuilder sb = null, int depth = 0)
    {
      // All recursion levels share one builder, and each level in a chain appends "[depth] -
      // message; ". For example, Exception("a") wrapping Exception("b") yields "[0] - a; [1] - b;
      // ", while a lone Exception("a") yields just "a".
      if (sb == null)
      {
        sb = new StringBuilder();
      }

      bool multiline = depth != 0 || exception is AggregateException || exception.InnerException != null;
      if (multiline)
      {
        sb.Append($"[{depth}] - ");
      }

      sb.Append(exception.Message);

      if (multiline)
      {
        sb.Append("; ");
      }
      depth += 1;

      AggregateException aggregate = exception as AggregateException;
      // All inner exceptions of an AggregateException are visited as siblings at the same depth.
      // Its InnerException property is not visited a second time.
      if (aggregate != null && aggregate.InnerExceptions.Count > 0)
      {
        foreach (Exception innerException in aggregate.InnerExceptions)
        {
          BuildFlattenedExceptionMessage(innerException, sb, depth);
        }
      }
      else if (exception.InnerException != null)
      {
        BuildFlattenedExceptionMessage(exception.InnerException, sb, depth);
      }

      return sb;
    }

    private void NotifyAirbrake(Notice notice)
    {
      if (DashboardProvider != null)
      {
        notice.Session = DashboardProvider.Dashboard;
      }
      // The task is not awaited, so the caller is never blocked. Because the field's type is
      // ScopeAirbrakeNotifier, its hiding NotifyAsync is the one called, and a missing project id
      // or key faults this task instead of throwing here.
      airbrake.NotifyAsync(notice);
    }
  }
}
