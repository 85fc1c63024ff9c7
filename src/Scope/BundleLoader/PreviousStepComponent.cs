/*
 * Navigation component registered under the "PreviousStep" key; every read of Action yields a new
 * PreviousStepAction, its source is the back button, and CleanUp does nothing.
 */
using Scope.Core;

namespace Scope.BundleLoader
{
	[StepUIComponent("PreviousStep")]
	public class PreviousStepComponent : StepNavigationComponent, IPreviousStepComponent
	{
		public const string COMPONENT_NAME = "PreviousStep";

		#region IStepUIComponent

		public IStepUIAction Action
		{
			get
			{
				return new PreviousStepAction();
			}
		}

		public NavigationSource NavigationSource => NavigationSources.BackButton;

		public void CleanUp() { }

		#endregion
	}
}
