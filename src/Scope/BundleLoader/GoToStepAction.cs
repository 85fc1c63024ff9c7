/*
 * Step UI action carrying one integer step number, fixed at construction.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Scope.BundleLoader
{
	public class GoToStepAction : IStepUIAction
	{
		public int Step { get; }

		public GoToStepAction(int step)
		{
			this.Step = step;
		}
	}

}
