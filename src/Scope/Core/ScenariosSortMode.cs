/*
 * Orders scenarios by name, publish date or recent viewing.
 */
namespace Scope.Core
{
	public enum ScenariosSortMode
	{
		Name,
		DatePublished,
		RecentlyViewed
	}
}
