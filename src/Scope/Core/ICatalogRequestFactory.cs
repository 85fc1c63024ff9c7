/*
 * Fetches scenario descriptions asynchronously for a catalog identified by a resource type and a
 * resource ID.
 */
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Scope.Core
{
	/// <summary>Request factory for working with Catalogs/Scenarios.</summary>
	public interface ICatalogRequestFactory : IService
	{
		Task<IEnumerable<IScenarioDescription>> RequestCatalog(
			string resourceType,
			string resourceID);
	}
}
