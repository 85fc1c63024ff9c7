namespace Scope.BundleLoader
{
    /// <summary>
    /// The step screen's "next step" navigation button.
    /// </summary>
    public interface INextStepComponent : IStepNavigationComponent
    {
    }
}
