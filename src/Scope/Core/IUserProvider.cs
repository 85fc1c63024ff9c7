/*
 * Service that exposes the current IUser.
 */
using Scope.Core;

namespace Scope.Core
{
	public interface IUserProvider : IService
	{
		IUser User { get; }
	}
}
