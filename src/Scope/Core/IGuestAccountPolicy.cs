/*
 * Exposes which GuestAccountExpirePolicy value a company applies to its guests.
 */
namespace Scope.Core
{
	public interface IGuestAccountPolicy
	{
		GuestAccountExpirePolicy GuestAccountExpirePolicy { get; }
	}
}
