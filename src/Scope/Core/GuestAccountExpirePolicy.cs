/*
 * Lists the two ways a guest account can expire.
 */
namespace Scope.Core
{
	public enum GuestAccountExpirePolicy
	{
		AfterTimeExceeded,
		AfterFirstCall
	}
}
