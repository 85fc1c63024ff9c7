/*
 * A step UI button: text template, action, text, background and shadow colors, and visibility.
 */
using UnityEngine;

namespace Scope.BundleLoader
{
    public interface IStepUIButton
    {
        public string TextTemplate { get; }
        public IStepUIAction Action { get; }
        public Color TextColor { get; }
        public Color BackgroundColor { get; }
        public Color ShadowColor { get; }
        public bool Visible { get; }
    }
}
