/*
 * Description text step UI component: description template, layout preset, font size, alignment,
 * text, background and shadow colors, and visibility, initialized asynchronously.
 */
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Scope.BundleLoader
{
    public interface ITextDescriptionComponent : IStepUIVariableComponent, IStepUIComponentInitializer
    {
        public string DescriptionTemplate { get; }
        public string LayoutPreset { get; }
        public int FontSize { get; }
        public AlignmentType TextAlignment { get; }
        public Color TextColor { get; }
        public Color BackgroundColor { get; }
        public Color ShadowColor { get; }

        public bool Visible { get; }
    }
}
