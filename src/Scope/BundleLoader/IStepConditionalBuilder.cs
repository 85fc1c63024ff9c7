/*
 * Builds one set of conditional triggers for the step with this Guid.
 */
using System;
using System.Threading.Tasks;

namespace Scope.BundleLoader
{
	public interface IStepConditionalBuilder
	{
		public Task BuildAsync(IStepConditionalData stepConditionalData, Guid stepId);
	}
}
