/*
 * Step UI component with OK and Cancel buttons, variable-aware and initialized asynchronously
 * through its initializer interface.
 */
namespace Scope.BundleLoader
{
    public interface IButtonsComponent : IStepUIVariableComponent, IStepUIComponentInitializer
    {
        public IStepUIButton OkButton { get; }
        public IStepUIButton CancelButton { get; }
        public bool Visible { get; }
    }
}
