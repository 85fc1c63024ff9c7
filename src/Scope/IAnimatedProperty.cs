/*
 * Contract for a property that can reset itself on a given ScopeAsset.
 */
namespace Scope
{
	public interface IAnimatedProperty
	{
		void Reset(ScopeAsset asset);
	}
}
