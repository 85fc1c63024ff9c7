// Stand-in for the engine's canvas, layout offset, font and legacy text types (Canvas, CanvasGroup, RectOffset, Font, TextMesh, TextGenerator).
using System;

namespace UnityEngine
{
    /// <summary>
    /// Declares the engine's canvas, layout-offset and text types, which mostly only hold settings.
    /// TextGenerator measures text through TextMetrics, with a fixed advance per character in place
    /// of font glyphs. The UI stubs' Text uses TextGenerator for its preferred width.
    /// </summary>
    public enum RenderMode { ScreenSpaceOverlay = 0, ScreenSpaceCamera = 1, WorldSpace = 2 }
    public enum FontStyle { Normal = 0, Bold = 1, Italic = 2, BoldAndItalic = 3 }
    public enum TextAnchor { UpperLeft = 0, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
    public enum TextAlignment { Left = 0, Center = 1, Right = 2 }
    public enum HorizontalWrapMode { Wrap = 0, Overflow = 1 }
    public enum VerticalWrapMode { Truncate = 0, Overflow = 1 }

    public sealed class Canvas : Behaviour
    {
        public RenderMode renderMode { get; set; }
        public int sortingOrder { get; set; }
    }

    public sealed class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;
        public bool ignoreParentGroups { get; set; }
    }

    /// <summary>Padding of a rectangle in pixels.</summary>
    [Serializable]
    public class RectOffset
    {
        public int left { get; set; }
        public int right { get; set; }
        public int top { get; set; }
        public int bottom { get; set; }
        public RectOffset() { }
        public RectOffset(int left, int right, int top, int bottom) { this.left = left; this.right = right; this.top = top; this.bottom = bottom; }
        public override string ToString() => $"RectOffset (l:{left} r:{right} t:{top} b:{bottom})";
    }

    /// <summary>A font asset; glyphs are not rasterised, text is measured with fixed metrics (see TextMetrics).</summary>
    public sealed class Font : Object
    {
        public Font(string name) { this.name = name; }
        public Material material { get; set; }
    }

    /// <summary>
    /// Fixed text metrics shared by the text stand-ins: every character advances half the font size,
    /// a line is as tall as the font size times the line spacing.
    /// </summary>
    internal static class TextMetrics
    {
        public const float Advance = 0.5f, Ascent = 0.8f, Descent = 0.2f;

        public static string[] Lines(string text) => (text ?? string.Empty).Replace("\r\n", "\n").Split('\n');

        /// <summary>
        /// Width is the longest line's character count times half the font size, so "abc" at size
        /// 14 gives 21 whatever the font or style, unlike Unity, which measures each glyph's
        /// advance.
        /// </summary>
        public static float Width(string text, float size)
        {
            int max = 0;
            foreach (var line in Lines(text)) max = Math.Max(max, line.Length);
            return max * Advance * size;
        }

        public static float Height(string text, float size, float lineSpacing) =>
            string.IsNullOrEmpty(text) ? 0f : Lines(text).Length * size * lineSpacing;
    }

    public struct TextGenerationSettings
    {
        public Font font;
        public Color color;
        public int fontSize;
        public float lineSpacing;
        public bool richText;
        public float scaleFactor;
        public FontStyle fontStyle;
        public TextAnchor textAnchor;
        public bool alignByGeometry;
        public bool resizeTextForBestFit;
        public int resizeTextMinSize;
        public int resizeTextMaxSize;
        public bool updateBounds;
        public VerticalWrapMode verticalOverflow;
        public HorizontalWrapMode horizontalOverflow;
        public Vector2 generationExtents;
        public Vector2 pivot;
        public bool generateOutOfBounds;
    }

    /// <summary>Measures text for the given settings (wrapping at the extents' width when wrapping is on).</summary>
    public sealed class TextGenerator
    {
        /// <summary>
        /// Empty here, as nothing is cached.
        /// </summary>
        public void Invalidate() { }

        public float GetPreferredWidth(string str, TextGenerationSettings settings) =>
            TextMetrics.Width(str, settings.fontSize) * Scale(settings);

        public float GetPreferredHeight(string str, TextGenerationSettings settings)
        {
            var spacing = settings.lineSpacing == 0f ? 1f : settings.lineSpacing;
            return TextMetrics.Height(Wrap(str, settings), settings.fontSize, spacing) * Scale(settings);
        }

        private static float Scale(TextGenerationSettings s) => s.scaleFactor == 0f ? 1f : s.scaleFactor;

        /// <summary>
        /// Cuts each line every perLine characters, even mid-word, unlike Unity, which breaks lines
        /// at word boundaries.
        /// </summary>
        private static string Wrap(string str, TextGenerationSettings s)
        {
            float width = s.generationExtents.x;
            if (s.horizontalOverflow == HorizontalWrapMode.Overflow || width <= 0f || s.fontSize <= 0) return str;
            int perLine = Math.Max(1, (int)(width / (TextMetrics.Advance * s.fontSize)));
            var sb = new System.Text.StringBuilder();
            foreach (var line in TextMetrics.Lines(str))
            {
                if (sb.Length > 0) sb.Append('\n');
                for (int i = 0; i < line.Length; i += perLine)
                {
                    if (i > 0) sb.Append('\n');
                    sb.Append(line, i, Math.Min(perLine, line.Length - i));
                }
            }
            return sb.ToString();
        }
    }

    /// <summary>3D text on a mesh renderer; keeps its settings, draws nothing.</summary>
    public class TextMesh : Component
    {
        public string text { get; set; } = string.Empty;
        public Font font { get; set; }
        public int fontSize { get; set; }
        public TextAlignment alignment { get; set; }
        public TextAnchor anchor { get; set; }
        public Color color { get; set; } = Color.white;
    }
}
