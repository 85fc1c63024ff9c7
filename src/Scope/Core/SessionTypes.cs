/*
 * Session kinds: implicit values 0 to 3, then explicit negatives for Local, None and Cached.
 */
namespace Scope.Core
{
	public enum SessionTypes
	{
		Persistent,
		Passive,
		Demo,
		PersistentPerUser,

		Local = -1,
		None = -2,
		Cached = -3
	}
}
