/*
 * Asynchronously builds a trigger from trigger data for a source step.
 */
using System.Threading.Tasks;

namespace Scope.BundleLoader
{
	public interface ITriggerBuilder
	{
		public Task<ITrigger> BuildAsync(ITriggerData triggerData, int sourceStepId);
	}
}
