/*
 * Applies one node's visibility settings asynchronously.
 */
using System.Threading.Tasks;

namespace Scope.BundleLoader
{
	public interface INodeVisibilityApplicator
	{
		Task ApplyAsync(INodeVisibility nodeVisibilitySettings);
	}
}
