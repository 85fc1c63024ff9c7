/*
 * Animates a channel asset's highlight color toward a chosen color. The starting color is captured
 * once, either through InitialColor before playback or on the first PerformAnimation from the
 * asset's graphic. Each step then blends from the current highlight plus that starting color
 * toward Color.
 */
using Scope.Publishing;
using UnityEngine;
using UnityEngine.UI;

namespace Scope
{
    [WorkLinkPublishIncludeSuperClass]
    public class ColorAnimation : ScopeAnimation
    {
    
        [WorkLinkPublish]
        [SerializeField]
        private Color color;

        private bool isColorInitialized;
        private Color initialColor;
        public Color InitialColor
        {
            set
            {
                this.initialColor = value;
                // Setting the value here stops PerformAnimation from replacing it with the
                // graphic's color.
                isColorInitialized = true;
            }
            get
            {
                return this.initialColor;
            }
        }

        public Color Color
        {
            get { return this.color; }
            set { this.color = value; }
        }

        protected override void Init()
        {
            PlaybackCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f);
            Name = "Color Change";
            Color = new Color(0, 1, 1, 0.5f);
        }

        protected override void PerformAnimation(float factor, float time)
        {
            if (!isColorInitialized)
            {
                if (channel.scopeAsset.HasGraphic)
                {
                    initialColor = channel.scopeAsset.Graphic.color;
                }
                else
                {
                    // Assets without a graphic start from a fully transparent color, adding
                    // nothing to the highlight.
                    initialColor = Color.clear;
                }
                isColorInitialized = true;
            }
                    
            // HighlightColor is both read and written, so each step starts from the previous
            // step's result; factor 1 gives exactly Color and factor 0 gives the highlight plus
            // the starting color.
            channel.scopeAsset.HighlightColor = Color.Lerp(channel.scopeAsset.HighlightColor + initialColor, Color,
                factor);
        }
    }
}
