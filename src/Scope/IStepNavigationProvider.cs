/*
 * Exposes the object that handles moving between steps.
 */
namespace Scope
{
	public interface IStepNavigationProvider
	{
		IStepNavigation StepNavigationManagement { get; }
	}
}
