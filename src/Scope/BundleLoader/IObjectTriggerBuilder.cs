/*
 * Builds object triggers for a source step using that step's selectable registry, and
 * synchronously builds the step's 3D quiz triggers.
 */
using System.Threading.Tasks;

namespace Scope.BundleLoader
{
	public interface IObjectTriggerBuilder
	{
		public Task BuildAsync(ITriggerData triggerData, int sourceStepId, IStepSelectableRegistry stepSelectableRegistry);
		public void Build3dQuizTriggersForStep(int sourceStepId, IStepSelectableRegistry selectableStepRegistry);
	}
}
