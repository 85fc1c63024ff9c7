/*
 * Project options step UI component: title and subtitle templates, project icon and company logo
 * sprites, colors, anchor and visibility, initialized asynchronously.
 */
using UnityEngine;

namespace Scope.BundleLoader
{
    public interface IProjectOptionsComponent : IStepUIVariableComponent, IStepUIComponentInitializer
    {
        string TitleTemplate { get; }
        string SubtitleTemplate { get; }
        Sprite ProjectIcon { get; }
        Sprite CompanyLogo { get; }
        Color TitleColor { get; }
        Color SubtitleColor { get; }
        Color BackgroundColor { get; }
        AnchorType Anchor { get; }

        bool Visible { get; }
    }
}
