/*
 * Serves scenario lists through swappable retrieval strategies. Local, online and local GLTF
 * bundle lists each come in a plain form and an IgnoreCatalog form, and online requests accept
 * forceRefresh, which defaults to false. UseCatalogRetrievalStrategy and
 * UseDefaultRetrievalStrategy switch the active strategies, which are reported through the Is
 * flags and RetrievalStrategyChanged. Scenario details and persistent per-user sessions load
 * asynchronously with optional cancellation.
 */
using Scope.WebModels;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;
using Scope.BundleLoader;

namespace Scope.Core
{
  public interface IWorkLinkScenarioProvider : IService
  {
    Task<List<IScenarioDescription>> GetLocalScenarios();
    Task<List<IScenarioDescription>> GetOnlineScenarios( bool forceRefresh = false );
    Task<List<IScenarioDescription>> GetLocalGLTFBundles();
    Task<List<IScenarioDescription>> GetLocalScenariosIgnoreCatalog();
    Task<List<IScenarioDescription>> GetOnlineScenariosIgnoreCatalog( bool forceRefresh = false );
    Task<List<IScenarioDescription>> GetLocalGLTFBundlesIgnoreCatalog();
    event System.EventHandler RetrievalStrategyChanged;
    IScenarioRetrievalStrategy OnlineScenarioRetrievalStrategy { get; }
    IScenarioRetrievalStrategy OfflineScenarioRetrievalStrategy { get; }
    bool IsUsingDefaultStrategy { get; }
    bool IsUsingCatalogStrategy { get; }
    void UseCatalogRetrievalStrategy( string resourceType, string resourceID );
    void UseDefaultRetrievalStrategy();
    Task UpdateDetails( IScenarioDescription scenario, System.Threading.CancellationToken cancellationToken = default );
    Task<IScenarioSessionDescription> GetPersistentPerUserSession( IScenarioDescription scenario, System.Threading.CancellationToken cancellationToken = default );
  }
}
