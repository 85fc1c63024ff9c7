/*
 * Converts a PresetThickness to a float width, rising by one from Small at 1 to ExtraLarge at 4.
 */
namespace Scope.Core
{
    public static class PresetThicknessExtensions
    {
        public static float ToFloat(this PresetThickness thickness)
        {
            switch (thickness)
            {
                case PresetThickness.Small:
                    return 1f;
                case PresetThickness.Medium:
                    return 2f;
                case PresetThickness.Large:
                    return 3f;
                case PresetThickness.ExtraLarge:
                    return 4f;
                // Any other value gives 2, the same width as Medium.
                default:
                    return 2f;
            }
        }
    }
}
