using Scope.Core;
namespace Scope.BundleLoader
{
    public interface IHeadersComponent : IStepUIVariableComponent, IStepUIComponentInitializer
    {
        /// <summary>
        /// All scope flow step links
        /// </summary>
        int GetHeaderCount();
        /// <summary>
        /// Valid indices run from 0 to GetHeaderCount() minus 1.
        /// </summary>
        StepLinkUIData GetHeader(int index);
        /// <summary>
        /// Anchor and Alignment position the header row on the step screen.
        /// </summary>
        AnchorType Anchor { get; }
        AlignmentType Alignment { get; }
        /// <summary>
        /// Spacing in mm between each step (only 1 for now)
        /// </summary>
        float HeaderSpacing { get; }
        /// <summary>
        /// Visible hides the whole header row.
        /// </summary>
        bool Visible { get; }

        /// <summary>
        /// Used to turn millimetre spacing into screen units.
        /// </summary>
        IScreenSizeService ScreenSizeService { get; }
    }

}
