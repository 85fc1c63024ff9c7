/*
 * Maps each PresetColor value to a fixed Unity color; the colors are converted to linear space
 * once, when the class is initialized, and ToColor returns them.
 */
using UnityEngine;

namespace Scope.Core
{
    public static class PresetColorExtensions
    {
        /// <summary>
        /// Each sRGB constant is converted with .linear, so callers receive linear-space colors
        /// rather than the gamma-space channel values written here.
        /// </summary>
        private static Color ORANGE_COLOR = new Color(234F / 256, 170F / 256, 0).linear;
        private static Color BLUE_COLOR = new Color(0F / 256, 169F / 256, 221F / 256).linear;
        private static Color GREEN_COLOR = new Color(53f / 256, 183f / 256, 18f / 256).linear;
        private static Color TURQUOISE_COLOR = new Color(53f / 256, 219f / 256, 167f / 256).linear;
        private static Color RED_COLOR = new Color(233f / 256, 62f / 256, 62f / 256).linear;

        public static Color ToColor(this PresetColor color)
        {
            switch (color)
            {
                case PresetColor.Orange: return ORANGE_COLOR;
                case PresetColor.Green: return GREEN_COLOR;
                case PresetColor.Turquoise: return TURQUOISE_COLOR;
                case PresetColor.Red: return RED_COLOR;
                // Blue and any value not listed above, such as an integer cast to PresetColor,
                // fall through to blue.
                case PresetColor.Blue:
                default:
                    return BLUE_COLOR;
            }
        }
    }
}
