/*
 * Builds a string map of the app's current state for attaching to error reports: the user, the
 * servers, the loaded scenario and the active call. Each read of Dashboard refreshes every entry
 * from the injected services and returns a copy that leaves out null values. Scenario entries are
 * filled only while the scenarioLoaded flag is set, which the loader's OnLoad and OnUnload events
 * keep current. CleanUp clears the map and unsubscribes.
 */
using Scope.Core.NetworkServices;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

namespace Scope.Core.Logging
{
  public class LoggingDashboard : ILoggingDashboardProvider, IService, IServiceImplementer
  {
    public IDictionary<string, string> Dashboard
    {
      get
      {
        // Refresh writes into the shared map before the snapshot is taken. A key that was set to
        // null, such as Scenario after an unload, is therefore left out of the returned copy.
        Refresh();
        return dashboard.Where(x => x.Value != null).ToDictionary(x => x.Key, x => x.Value);
      }
    }

    /// <summary>
    /// Keys are never removed. Entries that no longer apply are overwritten with null, and the
    /// getter's filter hides them.
    /// </summary>
    private ConcurrentDictionary<string, string> dashboard = new ConcurrentDictionary<string, string>();

    private readonly IUserProvider userProvider;
    private readonly IScenarioLoader scenarioLoader;
    private readonly IUserServerConfiguration serverConfig;
    private readonly ICallStateService callState;
    private readonly IMasterServer masterServer;
    private readonly ITurnServiceResolver turnServer;
    private readonly IZeusServiceResolver zuesServer;
    private readonly IScopeSDKManager sdkManager;
    /// <summary>
    /// Set to true by OnLoad and to false by OnUnload or CleanUp. While it is false, the scenario
    /// keys are nulled.
    /// </summary>
    private bool scenarioLoaded;

    public LoggingDashboard(
      IUserProvider userProvider,
      IScenarioLoader scenarioLoader,
      IUserServerConfiguration serverConfig,
      ICallStateService callState,
      IMasterServer masterServer,
      ITurnServiceResolver turnServer,
      IZeusServiceResolver zuesServer,
      IScopeSDKManager sdkManager)
    {
      this.userProvider = userProvider ?? throw new ArgumentNullException(nameof(userProvider));
      this.scenarioLoader = scenarioLoader ?? throw new ArgumentNullException(nameof(scenarioLoader));
      this.serverConfig = serverConfig ?? throw new ArgumentNullException(nameof(serverConfig));
      this.callState = callState ?? throw new ArgumentNullException(nameof(callState));
      this.masterServer = masterServer ?? throw new ArgumentNullException(nameof(masterServer));
      this.turnServer = turnServer ?? throw new ArgumentNullException(nameof(turnServer));
      this.zuesServer = zuesServer ?? throw new ArgumentNullException(nameof(zuesServer));
      this.sdkManager = sdkManager ?? throw new ArgumentNullException(nameof(sdkManager));

      scenarioLoader.OnLoad += OnScenarioLoaded;
      scenarioLoader.OnUnload += OnScenarioUnloaded;
    }

    private void OnScenarioLoaded(object _, EventArgs __)
    {
      scenarioLoaded = true;
    }

    private void OnScenarioUnloaded(object _, EventArgs __)
    {
      scenarioLoaded = false;
    }

    private void Refresh()
    {
      PopulateUserData();
      PopulateServerData();
      PopulateScenarioData();
      PopulateCallStateData();
    }

    private void PopulateUserData()
    {
      dashboard["User"] = userProvider.User?.Username;
      dashboard["UserId"] = userProvider.User?.ID.ToString();
      dashboard["Permalink"] = userProvider.User?.PermaLink?.ToString();
      dashboard["Company"] = userProvider.User?.CurrentCompany?.Name;
    }

    private void PopulateServerData()
    {
      dashboard["CMS"] = serverConfig?.CMSDomain;
      dashboard["MasterServerState"] = masterServer?.State.ToString();
      // When no turn or Zues instance is current, these entries stay null and drop out of the
      // snapshot.
      dashboard["TurnServer"] = turnServer.CurrentInstance?.IPEndPoint?.ToString();
      dashboard["TurnServerState"] = turnServer.CurrentInstance?.Error?.Description;
      dashboard["ZuesServer"] = zuesServer.CurrentInstance?.IPEndPoint?.ToString();
      dashboard["ZuesServerState"] = zuesServer.CurrentInstance?.Error?.Description;
    }

    private void PopulateScenarioData()
    {
      if (scenarioLoaded)
      {
        dashboard["Scenario"] = scenarioLoader.LastLoadedScenario?.Name;
        dashboard["Scenario_UniqueId"] = scenarioLoader.LastLoadedScenario?.UniqueID;
        // StepProvider or CurrentStep may be null even while a scenario is loaded, and then the
        // step keys stay null.
        dashboard["Scenario_FullStepName"] = sdkManager.StepProvider?.CurrentStep?.FullStepName;
        dashboard["Scenario_StepId"] = sdkManager.StepProvider?.CurrentStep?.ID.ToString();
      }
      else
      {
        dashboard["Scenario"] = null;
        dashboard["Scenario_UniqueId"] = null;
        dashboard["Scenario_FullStepName"] = null;
        dashboard["Scenario_StepId"] = null;
      }
    }

    private void PopulateCallStateData()
    {
      // Outside a call all four call keys are cleared, so values from a call that has ended are
      // not reported.
      if (callState.IsInCall)
      {
        dashboard["CallState"] = callState.CurrentCallSession?.Change.ToString();
        dashboard["OnCallWith"] = callState.CurrentCallSession?.ContactPermalink?.ToString();
        dashboard["CallDirection"] = callState.CurrentCallSession?.Direction.ToString();
        dashboard["CallGuid"] = callState.CurrentCallSession?.CallSessionGUID.ToString();
      }
      else
      {
        dashboard["CallState"] = null;
        dashboard["OnCallWith"] = null;
        dashboard["CallDirection"] = null;
        dashboard["CallGuid"] = null;
      }
    }

    /// <summary>
    /// Reading Dashboard after CleanUp fills the map again. The scenario keys stay null from then
    /// on, because the flag can no longer be set once the loader events are unsubscribed.
    /// </summary>
    public void CleanUp()
    {
      dashboard.Clear();
      scenarioLoader.OnLoad -= OnScenarioLoaded;
      scenarioLoader.OnUnload -= OnScenarioUnloaded;
      scenarioLoaded = false;
    }
  }
}
