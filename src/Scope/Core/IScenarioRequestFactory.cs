/*
 * Asynchronous server requests for scenarios, licenses, AR content and work-instruction sessions.
 * Scenario lists come live or cached, and a scenario's AR content is gathered, downloaded with
 * progress reporting, and its sequences uploaded or counted. Work-instruction sessions are created
 * or continued by GUID, and their events are posted or read back through JObject serializers.
 * Scenarios and sessions can also be fetched by id or GUID, and detail updates, session lists and
 * per-user sessions accept a cancellation token.
 */
using System;
using System.Threading.Tasks;
using System.Collections.Generic;
using Scope.Requests;
using Newtonsoft.Json.Linq;
using Scope.BundleLoader;

namespace Scope.Core
{
  public interface IScenarioRequestFactory : IService
  {
    Task<IEnumerable<IScenarioDescription>> RequestScenarios();
    Task<IEnumerable<IScenarioDescription>> RequestCachedScenarios();
    Task<License> RequestLicense();
    Task<ARData> GatherARContents( IScenarioDescription scenario, ILoadProgress progressProvider );
    Task<string>        DownloadContent( ILoadProgress progressProvider, string downloadUrl, IArContentDescription IArContentDescription );
    Task<SequenceCount> UploadARContentSequences( IScopeFlowJSONSerializer serializer, IScopeFlow flow, IArContentDescription IArContentDescription );
    Task<SequenceCount> GetARContentSequenceCount( IArContentDescription arContent );
    Task<WorkInstructionEventsCreationData> PostWorkInstructionSessionEvents( int arContentId, IScenarioSessionSerializer<JObject> serializer, IEnumerable<ScenarioSessionEvent> events );
    Task<Guid> CreateWorkInstructionSession( IArContentDescription arContent, SessionTypes sessionType );
    /// <summary>
    /// Returns a GUID for the continued session, given the GUID of the session it continues.
    /// </summary>
    Task<Guid> ContinueWorkInstructionSession( IArContentDescription arContent, Guid parentGuid );
    Task<IEnumerable<IScenarioSessionDescription>> GetWorkInstructionSessions( IScenarioDescription scenario );
    Task<ScenarioSessionEvent[]> GetWorkInstructionSessionEvents( IArContentDescription arContent, IScenarioSessionDeserializer<JObject> serializer, Guid sessionGUID );
    Task<IScenarioDescription>               RequestScenarioById( int scenarioID );
    Task<IScenarioSessionDescription>        GetSessionByGuid( IScenarioDescription scenario, Guid sessionGuid );
    /// <summary>
    /// The optional cancellation token defaults to none, so existing callers need not pass one.
    /// </summary>
    Task UpdateScenarioDetails( IScenarioDescription scenario, System.Threading.CancellationToken cancellationToken = default );
    Task<IEnumerable<IScenarioSessionDescription>> GetScenarioSessions( IScenarioDescription scenario, System.Threading.CancellationToken cancellationToken = default );
    Task<IScenarioSessionDescription> GetPersistentPerUserSession( IScenarioDescription scenario, System.Threading.CancellationToken cancellationToken = default );
  }
}
