/*
 * Step UI container with a title template, title alignment, title, background and shadow colors,
 * and visibility, initialized asynchronously.
 */
using UnityEngine;

namespace Scope.BundleLoader
{
    public interface IContainerComponent : IStepUIVariableComponent, IStepUIComponentInitializer
    {
        public string TitleTemplate { get; }
        public Color TitleColor { get; }
        public Color BackgroundColor { get; }
        public Color ShadowColor { get; }
        public AlignmentType TitleAlignment { get; }
        public bool Visible { get; }
    }
}
