/*
 * Creates a catalog from a resource type, an ID and metadata, and cleans it up.
 */
using System.Collections.Specialized;

namespace Scope.Core
{
	public interface ICatalogService : IService
	{
		void CreateCatalog(
			string resourceType,
			string resourceId,
			NameValueCollection catalogMetaData);

		void CleanUpCatalog();
	}
}
