/*
 * Shows or hides an additive overlay highlight on a parent renderer, driven by three settings: an
 * enabled flag, an alpha factor and a color. Each setter reacts only to a changed value, then
 * calls Update, which scales the color's alpha by the factor and either enables the effect with
 * that color or disables it.
 */
using UnityEngine;
using UnityEngine.Rendering;

namespace Scope
{
    public class HighlightEffectRenderer : EffectRenderer, IHighlightEffectRenderer
    {
        Material highlightMaterial;

        float alpha = 1;
        Color highlightColor = Color.clear;
        bool enabled = true;

        public HighlightEffectRenderer(Renderer parentRenderer) : base(parentRenderer)
        {
        }

        public void SetEnabled(bool value)
        {
            if (enabled != value) {
                enabled = value;
                Update();
            }
        }

        public void SetAlpha(float value)
        {
            if (alpha != value) {
                alpha = value;
                Update();
            }
        }

        public void SetColor(Color color)
        {
            if (color != highlightColor) {
                highlightColor = color;
                Update();
            }
        }

        void Update()
        {
            Color newHighlightColor = highlightColor;
            // The alpha factor multiplies the color's own alpha. For example, a color with alpha
            // 0.8 and a factor of 0.5 gives 0.4. The default Color.clear has alpha 0, so the
            // highlight stays off until a visible color is set.
            newHighlightColor.a *= alpha;

            if (enabled && newHighlightColor.a > 0) {
                Enable();
                // This line needs highlightMaterial to exist, so it must already have been created
                // through GetMaterial.
                highlightMaterial.color = newHighlightColor;
            } else {
                Disable();
            }
        }

        protected override Material GetMaterial()
        {
            // The material is created on first request and reused after that. It draws in the
            // overlay render queue.
            if (highlightMaterial == null) {
                highlightMaterial = new Material(Shader.Find("Custom/Additive")) {
                    renderQueue = (int)RenderQueue.Overlay
                };
            }

            return highlightMaterial;
        }
    }
}
