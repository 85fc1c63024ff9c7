/*
 * Navigation component registered for deserialization under the "NextStep" key; every read of
 * Action yields a fresh NextStepAction, its navigation source is the next button, and CleanUp does
 * nothing.
 */
using Scope.Core;

namespace Scope.BundleLoader
{
	[StepUIComponent("NextStep")]
	public class NextStepComponent : StepNavigationComponent, INextStepComponent
	{
		public const string COMPONENT_NAME = "NextStep";

        #region IStepUIComponent

        public IStepUIAction Action
		{
			get
			{
				return new NextStepAction();
			}
		}

        public NavigationSource NavigationSource => NavigationSources.NextButton;

        public void CleanUp() { }

		#endregion
	}
}
