/*
 * A feature toggle service exposing one flag: whether WorkLink is allowed.
 */
namespace Scope.Core
{
	public interface IFeatureToggleService : IService
	{
		bool WorkLinkAllowed { get; }
	}
}
