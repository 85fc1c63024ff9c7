/*
 * Member-less IStepUIAction whose type alone tells it apart from other actions.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Scope.BundleLoader
{
	public class FinishProcedureAction : IStepUIAction
	{
	}
}
