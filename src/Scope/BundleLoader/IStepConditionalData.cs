/*
 * A monitored variable, a condition expression over it, and the triggers tied to that condition.
 */
using System.Collections.Generic;

namespace Scope.BundleLoader
{
	public interface IStepConditionalData
	{
		public string MonitoredVariable { get; set; }
		public string ConditionExpression { get; set; }
		public IEnumerable<ITriggerData> Triggers { get; set; }
	}
}
