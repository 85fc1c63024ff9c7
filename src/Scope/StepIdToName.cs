/*
 * Delegate that maps an integer step id to a name.
 */
namespace Scope
{
	public delegate string StepIdToName(int stepId);
}
