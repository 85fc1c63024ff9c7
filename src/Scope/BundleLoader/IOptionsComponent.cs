namespace Scope.BundleLoader
{
    public interface IOptionsComponent : IStepUIVariableComponent, IStepUIComponentInitializer
    {
        /// <summary>
        /// All scope flow step links
        /// </summary>
        int GetOptionCount();
        /// <summary>
        /// Valid indices run from 0 to GetOptionCount() minus 1.
        /// </summary>
        StepLinkUIData GetOption(int index);
        /// <summary>
        /// Layout picks the option arrangement preset.
        /// </summary>
        int Layout { get; }
        /// <summary>
        /// Spacing in mm between each step (only 1 for now)
        /// </summary>
        float Spacing { get; }
        /// <summary>
        /// Padding in world space mm between the body and the top of the options text.
        /// </summary>
        float TopPadding { get; }
        /// <summary>
        /// Visible hides the whole options list.
        /// </summary>
        bool Visible { get; }
    }

}
