using System;
using System.Threading.Tasks;
using Scope.BundleLoader;

namespace Scope.Core
{
  /// <summary>
  /// Manages scenario sessions and triggers the corresponding events.
  /// </summary>
  public interface IScenarioSessionService : IService
  {
    /// <summary>
    /// The description for the current scenario being loaded and played in an AR session.
    /// </summary>
    IScenarioSessionDescription CurrentSession { get; }
    /// <summary>
    /// The mode is one of STANDALONE, EXPERT or TECH, and it selects how the session behaves for
    /// this device's role.
    /// </summary>
    void SwitchServiceMode( SessionServiceMode sessionServiceMode );

    Task UploadScreenshotPNG( byte[] textureBytes );
    /// <summary>
    /// Creates a new session. ResumeSession continues an existing one from its description.
    /// </summary>
    Task CreateNewSession( ScenarioLoadType scenarioLoadType, ScenarioSessionEnterSource enterSource, IScenarioDescription scenario, SessionTypes sessionType );

    Task ResumeSession( ScenarioLoadType scenarioLoadType, ScenarioSessionEnterSource enterSource, IScenarioSessionDescription scenarioSession );

    void ResynchronizeForRemoteExpertLoad();
    /// <summary>
    /// ExitSession and FinishSession take the same arguments. linkData is optional and defaults to
    /// null.
    /// </summary>
    void ExitSession( ScenarioSessionExitSource scenarioSessionExitSource, IProjectLinkData linkData = null );
    void FinishSession( ScenarioSessionExitSource scenarioSessionExitSource, IProjectLinkData linkData = null );
    event EventHandler<FailedToJoinRemoteSessionEventArgs> FailedToJoinRemoteSession;
  }
}
