/*
 * Describes modal dialog buttons: a button pairs its text with a style, and a style is a colour
 * parsed from a hex string. Shared named styles are defined for reuse.
 */
using UnityEngine;

namespace Scope.Core.UI
{
    public struct ModalDialogButtonConfig
    {
        public string Text { get; set; }
        public ModalDialogButtonStyle Style { get; set; }
    }

    public struct ModalDialogButtonStyle
    {
        public readonly Color Color;

        public ModalDialogButtonStyle(string hex)
        {
            // The success flag from TryParseHtmlString is not checked, so a bad hex string still
            // produces a style.
            ColorUtility.TryParseHtmlString(hex, out Color);
        }
    }

    public class ModalDialogButtonStyles
    {
        public static readonly ModalDialogButtonStyle Blue = new ModalDialogButtonStyle("#00A9DD");
        public static readonly ModalDialogButtonStyle Grey = new ModalDialogButtonStyle("#A4A4A4");
        public static readonly ModalDialogButtonStyle Red = new ModalDialogButtonStyle("#D0021B");
        /// <summary>
        /// Ok, Warning and Cancel are copies of Blue, Red and Grey.
        /// </summary>
        public static readonly ModalDialogButtonStyle Ok = Blue;
        public static readonly ModalDialogButtonStyle Warning = Red;
        public static readonly ModalDialogButtonStyle Cancel = Grey;
    }
}
