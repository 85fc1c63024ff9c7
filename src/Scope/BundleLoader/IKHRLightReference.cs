/*
 * Links a node index to a light by its index in the light list.
 */
namespace Scope.BundleLoader
{
	public interface IKHRLightReference
	{
		public int LightIndex { get; }
		public int NodeIndex { get; }
	}
}
