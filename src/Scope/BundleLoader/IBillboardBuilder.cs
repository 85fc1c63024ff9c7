/*
 * Creates a Billboard component from the billboard settings deserialized for one node.
 */
using UnityEngine;

namespace Scope.BundleLoader
{
	public interface IBillboardBuilder
	{
		public Billboard Build(IBillboardData data);
	}
}
