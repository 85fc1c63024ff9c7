/*
 * Maps node indices to built callout views. Add replaces an existing entry instead of throwing,
 * lookups miss cleanly through TryGetValue, and Clear empties the map.
 */
using System.Collections.Generic;
using UnityEngine;
using Scope.UI;

namespace Scope.BundleLoader
{
	public class CalloutLookup : ICalloutLookup
	{
		private readonly Dictionary<int, BaseCalloutView> callouts = new Dictionary<int, BaseCalloutView>();

		public void Add(int id, BaseCalloutView callout)
		{
			callouts[id] = callout;
		}

		public bool TryGetValue(int id, out BaseCalloutView callout)
		{
			return callouts.TryGetValue(id, out callout);
		}

		public void Clear()
		{
			callouts.Clear();
		}
	}
}
