/*
 * Builds default or catalog retrieval strategies, online or offline, including offline GLTF bundle
 * variants and a cached online one.
 */
namespace Scope.Core
{
  public interface IScenarioRetrievalStrategyFactory
  {
    IScenarioRetrievalStrategy CreateDefaultOnlineStrategy();
    IScenarioRetrievalStrategy CreateDefaultOfflineStrategy();
    IScenarioRetrievalStrategy CreateDefaultOfflineGLTFBundleStrategy();
    IScenarioRetrievalStrategy CreateCachedOnlineStrategy();
    /// <summary>
    /// The only factory method taking arguments: the catalog's resource type and id.
    /// </summary>
    IScenarioRetrievalStrategy CreateCatalogOnlineStrategy( string resourceType, string resourceID );
    IScenarioRetrievalStrategy CreateCatalogOfflineStrategy();
    IScenarioRetrievalStrategy CreateCatalogOfflineGLTFBundleStrategy();
  }
}
