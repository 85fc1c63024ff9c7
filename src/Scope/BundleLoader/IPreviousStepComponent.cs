namespace Scope.BundleLoader
{
    /// <summary>
    /// The step screen's "previous step" navigation button.
    /// </summary>
    public interface IPreviousStepComponent : IStepNavigationComponent
    {
    }
}
