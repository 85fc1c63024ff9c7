/*
 * Maps step ids to interactive-mode camera data, with Try-style lookup, all values and clearing.
 */
using System.Collections.Generic;

namespace Scope
{
	public interface IInteractiveModeCameraLookup
	{
		void Add(int stepId, InteractiveModeCameraData data);
		bool TryGetValue(int stepId, out InteractiveModeCameraData data);
		IEnumerable<InteractiveModeCameraData> Values { get; }
		void Clear();
	}
}
