/*
 * Service that opens a URL asynchronously; callers await the returned Task.
 */
using System.Threading.Tasks;

namespace Scope.Core
{
	public interface IScenarioUrlOpener : IService
	{
		Task OpenURL(string url);
	}
}
