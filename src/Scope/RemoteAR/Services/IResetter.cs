/*
 * Anything that can be reset with a single Reset call.
 */
namespace Scope.RemoteAR.Services
{
	public interface IResetter
	{
		void Reset();
	}
}
