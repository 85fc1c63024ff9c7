namespace Scope.BundleLoader
{
    /// <summary>
    /// What a step screen button or inset does when pressed. Marker interface: each action class
    /// carries its own data.
    /// </summary>
    public interface IStepUIAction
    {
    }
}
