/*
 * Sends scenario state for synchronization and exposes events for session requests. Step jumps,
 * forward and back moves, link-name steps, checklist toggles, attribute changes, selectable
 * clicks, modality, callout visibility and inset actions each have a Send method; those taking an
 * object sender and event args can be subscribed directly to matching EventHandler events. Session
 * requests and creations come in an online form keyed by scenario id, company id and version, and
 * a local form keyed by scenario path. Events report loading finished, new, resumed and created
 * sessions, remote exit and checklist toggle requests.
 */
using System;
using Scope;
using Scope.UI;

namespace Scope.Core
{
  public interface IScenarioSynchronizer : IService
  {
    void SendUnloadScenarioEvent( object sender, UnloadScenarioEventArgs args );

    void SendJumpToStep( object     sender, JumpStepChangedEventArg evnt );

    void SendForwardStep( object    sender, EventArgs args );

    void SendBackStep( object       sender, EventArgs args );

    void SendLinkNameStep( object   sender, LinkNameStepChangedEventArg evnt );

    void SendAttributeChange( IChecklistItem checklistItem, int stepId );

    void SendWorkLinkScenarioHistory();

    void SendChecklistToggle( object sender, ChecklistToggledEventArgs args );

    void SendSelectableClick( Guid   guid );

    void SendModalityChangeEvent( Modality   modality );

    void SendGlobalCalloutVisibilityState( CalloutVisibility visabilityState );

    void SendScenarioLoadingFinishedEvent();

    void SendRequestResumedOnlineSessionEvent( int scenarioID, int companyId, int version, Guid SessionGUID );

    void SendRequestNewLocalSessionEvent( string scenarioPath );

    void SendRequestNewOnlineSessionEvent( int scenarioID, int companyId, int version );

    void SendOnlineSessionCreatedEvent( int scenarioID, int companyId, int version, Guid sessionGuid );

    void SendLocalSessionCreatedEvent( string scenarioPath, Guid sessionGuid );
    void SendInsetSynchronization( string property, InsetSynchronizationEventType eventType );

    event EventHandler ScenarioLoadingFinished;

    event EventHandler<RemoteSessionLoadingEventArgs> RequestNewSession;
    event EventHandler<RemoteSessionResumingEventArgs> RequestResumedSession;
    event EventHandler<ResolveSessionResumingEventArgs> ScenarioSessionCreated;
    event EventHandler ExitRemoteSession;

    event EventHandler<ChecklistToggledEventArgs> ScenarioChecklistToggleRequest;
  }
}
