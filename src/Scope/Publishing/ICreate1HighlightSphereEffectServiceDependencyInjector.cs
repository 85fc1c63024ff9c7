/*
 * Receives an IHighlightSphereEffectService through Inject.
 */
using Scope.Core;

namespace Scope.Publishing
{
	public interface ICreate1HighlightSphereEffectServiceDependencyInjector
	{
		void Inject(IHighlightSphereEffectService dependency);
	}
}
