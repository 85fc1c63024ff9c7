/*
 * Service wrapping the scope SDK instance, which is initialized with an enter source and start
 * step id, cleaned up, and toggled active. It is also a step navigation provider, and its events
 * mirror jump, forward, back and link-name step moves for synchronization. Queries read the active
 * step's insets, animations, UI, video and audio inset ids, and the count of incomplete checklist
 * items.
 */
using System.Collections.Generic;
using Scope.BundleLoader;

namespace Scope.Core
{
  /// <summary>
  /// Inset action passed to SendInsetSynchronization along with a property string.
  /// </summary>
  public enum InsetSynchronizationEventType
  {
    Select,
    Play,
    Pause,
    Stop
  }

  public interface IScopeSDKManager : IService, IStepNavigationProvider
  {
    IScopeSDK Sdk { get; }
    IStepProvider StepProvider { get; }

    event System.EventHandler<ScopeSDKActivationEventArgs> OnScopeSDKActivated;
    event System.EventHandler<JumpStepChangedEventArg> SendJumpStepSync;
    event System.EventHandler SendForwardStepSync;
    event System.EventHandler SendBackStepSync;
    event System.EventHandler<LinkNameStepChangedEventArg> SendLinkNameStepSync;

    event System.Action<Modality> OnModalityChange;

    void InitializeScopeSDK( ScenarioSessionEnterSource enterSource, int startStepID );
    void CleanupScopeSDK();

    void      StartFirstStep();
    void      SetActive( bool enable );
    IChecklistModule TryGetChecklistModule();
    InsetType? GetInsetTypeForActiveStep( string insetId );
    IEnumerable<T> GetLegacyInsetsForActiveStep<T>() where T : UntypedPropertyBinding;
    IEnumerable<T> GetAnimationsForActiveStep<T>() where T : ScopeAnimation;
    IStepUI GetCurrentStepUI();
    IEnumerable<(string VideoAssetId, string VideoInsetID)> GetCurrentStepVideoInsetInfo();
    IEnumerable<(string AudioAssetId, string AudioInsetID)> GetCurrentStepAudioInsetInfo();
    int GetIncompleteChecklistItemCount();

    bool IsSdkActive { get; }
  }
}
