/*
 * Adapts a TextMeshPro object to the same IScopeAssetRenderer interface as ScopeAssetRenderer.
 * Alpha goes straight to the text's alpha, and alpha together with visibility decides whether the
 * text's renderer is enabled. Highlight color and custom materials are accepted and ignored. Color
 * animation works on the text's face color through a nested strategy.
 */
using System;
using TMPro;
using UnityEngine;

namespace Scope
{
    public class ScopeTextAssetRenderer : IScopeAssetRenderer
    {
        private readonly TextMeshPro text;

        private float alpha = 1f;
        private Visibility visibility = Visibility.NotInitialized;

        public ScopeTextAssetRenderer(TextMeshPro text)
        {
            this.text = text ?? throw new ArgumentNullException(nameof(text));
        }

        public Color HighlightColor
        {
            set { /* Not implemented */ }
        }

        public float Alpha
        {
            get => alpha;
            set
            {
                if (alpha != value)
                {
                    alpha = value;
                    text.alpha = alpha;
                    Update();
                }
            }
        }

        public Visibility Visibility
        {
            get => visibility;
            set
            {
                if (visibility != value)
                {
                    visibility = value;
                    Update();
                }
            }
        }

        public Modality Modality { get; set; }

        public Material CustomDeviceMaterial
        {
            get => null;
            set { /* Not implamented */ }
        }

        public Material CustomStandaloneMaterial
        {
            get => null;
            set { /* Not implamented */ }
        }

        /// <summary>
        /// No time provider is needed, since this strategy tracks no frames. Each call captures the
        /// current face color as its initial color.
        /// </summary>
        public IColorAnimationStrategy MakeColorAnimationStrategy(Scope.Core.ITimeProvider _)
        {
            return new TextColorAnimationStrategy(text);
        }

        public void CloneSharedMaterials()
        {
            // NOP: No custom materials
        }

        /// <summary>
        /// The text renders only while Alpha is above 0 and the visibility is not Ghosted. No ghost
        /// materials are applied, so ghosting only hides the text.
        /// </summary>
        private void Update()
        {
            var shouldRender = Alpha > 0 && visibility != Visibility.Ghosted;
            text.renderer.enabled = shouldRender;
        }

        /// <summary>
        /// LerpColors expects RecordLerpSourceColors to run first. Otherwise it lerps from the
        /// default Color, whose components are all zero.
        /// </summary>
        private class TextColorAnimationStrategy : IColorAnimationStrategy
        {
            private readonly TextMeshPro text;
            private readonly Color initialColor;

            private Color lerpSourceColor;

            public TextColorAnimationStrategy(TextMeshPro text)
            {
                this.text = text;
                initialColor = text.faceColor;
            }

            public void RecordLerpSourceColors()
            {
                lerpSourceColor = text.faceColor;
            }

            public void LerpColors(Color targetColor, float factor)
            {
                text.faceColor = Util.LerpPreserveAlpha(lerpSourceColor, targetColor, factor);
            }

            public void ResetInitialColors()
            {
                text.faceColor = initialColor;
            }
        }
    }
}
