using System;
using Scope.RemoteAR.VoiceCommands;
using UnityEngine.SceneManagement;
using Scope.BundleLoader;

namespace Scope.Core
{
  /// <summary>
  /// Provides events to monitor the process of loading a scenario
  /// and retreiving relevant information about the scenario once it
  /// has been loaded.
  /// </summary>
  public interface IScenarioLoader : IService
  {
    /// <summary>
    /// OnBeforeLoad, OnLoad and OnAfterLoad are declared in that order around one load. Failures
    /// are reported separately through OnLoadFailure.
    /// </summary>
    event EventHandler OnBeforeLoad;
    event EventHandler<ScenarioLoadedEventArgs> OnLoad;
    event EventHandler<EventArgs> OnAfterLoad;
    event EventHandler<TrackablesAvailableEventArgs> OnTrackablesAvailable;
    event EventHandler<UnloadScenarioEventArgs> OnBeforeUnload;
    event EventHandler<UnloadScenarioEventArgs> OnUnload;
    event EventHandler<ScenarioLoadFailureEventArgs> OnLoadFailure;
    event EventHandler<VoiceControlsLoadedArgs> OnVoiceControlsLoaded;
    /// <summary>
    /// Step events carry the ILoadStep itself as their argument, so handlers can track progress per
    /// step.
    /// </summary>
    event EventHandler<ILoadStep> OnStepLoading;
    event EventHandler<ILoadStep> OnStepLoaded;
    
    void TriggerFailedLoad( string error, bool isLocal );
    /// <summary>
    /// This variant differs from TriggerFailedLoad in that it also notifies. isLocal distinguishes
    /// a failure on this device from one reported by a peer.
    /// </summary>
    void TriggerFailedLoadAndNotify( string error, bool isLocal );

    Scene WorkLinkScenarioScene { get; }
    bool IsLoading { get; }
    bool IsScenarioLoaded { get; }
    bool IsSessionActive { get; }
    IScenarioDescription LastLoadedScenario { get; }
    ScenarioLoadType LastScenarioLoadType { get; }
  }

}
