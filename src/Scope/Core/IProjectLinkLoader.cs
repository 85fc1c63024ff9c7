/*
 * A service that loads a given project link.
 */
namespace Scope.Core
{
	public interface IProjectLinkLoader : IService
	{
		void LoadLink(IProjectLinkData link);
	}
}
