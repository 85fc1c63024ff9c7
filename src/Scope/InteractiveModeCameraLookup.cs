/*
 * Stores interactive mode camera data keyed by step id; Add replaces any earlier entry for the
 * same step rather than throwing.
 */
using System.Collections.Generic;

namespace Scope
{
	public class InteractiveModeCameraLookup: IInteractiveModeCameraLookup
    {
		public void Add(int stepId, InteractiveModeCameraData data)
		{
			this.lookup[stepId] = data;
		}
		public bool TryGetValue(int stepId, out InteractiveModeCameraData data)
		{
			return this.lookup.TryGetValue(stepId, out data);
		}

		/// <summary>
		/// Live view of the stored values, not a copy.
		/// </summary>
		public IEnumerable<InteractiveModeCameraData> Values => this.lookup.Values;

		public void Clear()
		{
			this.lookup.Clear();
		}

		private readonly Dictionary<int, InteractiveModeCameraData> lookup = new Dictionary<int, InteractiveModeCameraData>();
	}
}
