/*
 * A binding that is refreshed by an explicit Update call.
 */
namespace Scope
{
	public interface IUpdatableBinding
	{
		void Update();
	}
}
