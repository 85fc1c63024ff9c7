// Stand-in for the TMPro text package: text components, input field, font asset and text layout info.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace TMPro
{
    /// <summary>Horizontal part in the low byte (1 left, 2 center, 4 right, 8 justified), vertical part above.</summary>
    public enum TextAlignmentOptions
    {
        TopLeft = 257, Top = 258, TopRight = 260, TopJustified = 264,
        Left = 513, Center = 514, Right = 516, Justified = 520,
        BottomLeft = 1025, Bottom = 1026, BottomRight = 1028,
        BaselineLeft = 2049, Baseline = 2050, BaselineRight = 2052,
        MidlineLeft = 4097, Midline = 4098, MidlineRight = 4100,
        CaplineLeft = 8193, Capline = 8194, CaplineRight = 8196,
    }

    /// <summary>
    /// Holds no font data here, unlike the TMPro font asset, which carries glyph and character
    /// tables and atlas textures.
    /// </summary>
    public class TMP_FontAsset : ScriptableObject
    {
    }

    public struct TMP_CharacterInfo
    {
        public char character;
        public int index;
        public int lineNumber;
        public bool isVisible;
        public float pointSize;
        public Vector3 bottomLeft, topLeft, topRight, bottomRight;
        public float ascender, descender, baseLine;
    }

    public class TMP_TextInfo
    {
        public TMP_Text textComponent;
        public int characterCount;
        public int lineCount;
        public TMP_CharacterInfo[] characterInfo = new TMP_CharacterInfo[8];
    }

    /// <summary>Extra mesh of a text for fallback fonts; carries nothing here.</summary>
    public class TMP_SubMesh : MonoBehaviour { }

    /// <summary>
    /// Base text component. Layout uses fixed metrics: each character advances half an em, ascent 0.8 em,
    /// descent 0.2 em; lines are placed in the rect (less the margins) by the alignment.
    /// </summary>
    public abstract class TMP_Text : MaskableGraphic
    {
        [SerializeField] protected string m_text = string.Empty;
        [NonSerialized] private TMP_TextInfo info;

        public virtual string text { get => m_text; set { m_text = value ?? string.Empty; info = null; } }
        public TMP_FontAsset font { get; set; }
        public float fontSize { get; set; } = 36f;
        public float lineSpacing { get; set; }
        public bool enableWordWrapping { get; set; } = true;
        public bool richText { get; set; } = true;
        public TextAlignmentOptions alignment { get; set; } = TextAlignmentOptions.TopLeft;
        public Vector4 margin { get; set; }
        public Color faceColor { get; set; } = Color.white;

        public float alpha
        {
            get => color.a;
            set { var c = color; c.a = value; color = c; }
        }

        public new Renderer renderer => GetComponent<Renderer>();

        /// <summary>World units per em point: 3D text is a tenth of a unit per point, UI text one unit.</summary>
        protected virtual float UnitsPerPoint => 1f;

        private float Em => fontSize * UnitsPerPoint;
        private float LineHeight => Em * (1f + lineSpacing / 100f);

        public float preferredWidth => TextMetrics.Width(m_text, Em) + margin.x + margin.z;
        public float preferredHeight => (m_text.Length == 0 ? 0f : TextMetrics.Lines(m_text).Length * LineHeight) + margin.y + margin.w;

        /// <summary>
        /// Only rebuilds the layout info here and produces no mesh, whereas TMPro regenerates the
        /// text mesh and its geometry.
        /// </summary>
        public void ForceMeshUpdate() => info = GetTextInfo(m_text);

        public TMP_TextInfo GetTextInfo(string source)
        {
            var result = new TMP_TextInfo { textComponent = this };
            var lines = TextMetrics.Lines(source);
            var chars = new List<TMP_CharacterInfo>();
            var rt = rectTransform;
            var rect = rt ? rt.rect : new Rect(0f, 0f, 0f, 0f);
            float xMin = rect.xMin + margin.x, xMax = rect.xMax - margin.z, yMax = rect.yMax - margin.y, yMin = rect.yMin + margin.w;
            float em = Em, advance = TextMetrics.Advance * em, ascent = TextMetrics.Ascent * em, descent = TextMetrics.Descent * em;
            float block = (lines.Length - 1) * LineHeight + ascent + descent;
            int h = (int)alignment & 0xFF, v = (int)alignment >> 8;
            float firstBaseline =
                v == 1 ? yMax - ascent :
                v == 4 ? yMin + block - ascent :
                v == 8 ? (yMin + yMax) / 2f :
                (yMin + yMax) / 2f + block / 2f - ascent; // middle, midline, capline
            for (int l = 0; l < lines.Length; l++)
            {
                var line = lines[l];
                float width = line.Length * advance;
                float x = h == 2 ? (xMin + xMax - width) / 2f : h == 4 ? xMax - width : xMin;
                float baseline = firstBaseline - l * LineHeight;
                for (int i = 0; i < line.Length; i++, x += advance)
                    chars.Add(new TMP_CharacterInfo
                    {
                        character = line[i], index = chars.Count + l, lineNumber = l, isVisible = !char.IsWhiteSpace(line[i]), pointSize = fontSize,
                        bottomLeft = new Vector3(x, baseline - descent, 0f), topLeft = new Vector3(x, baseline + ascent, 0f),
                        topRight = new Vector3(x + advance, baseline + ascent, 0f), bottomRight = new Vector3(x + advance, baseline - descent, 0f),
                        ascender = baseline + ascent, descender = baseline - descent, baseLine = baseline,
                    });
            }
            result.characterCount = chars.Count;
            result.lineCount = source == null || source.Length == 0 ? 0 : lines.Length;
            if (chars.Count > result.characterInfo.Length) result.characterInfo = new TMP_CharacterInfo[chars.Count];
            chars.CopyTo(result.characterInfo);
            return result;
        }
    }

    /// <summary>3D text drawn by the MeshRenderer on the same object.</summary>
    [RequireComponent(typeof(MeshRenderer))]
    public class TextMeshPro : TMP_Text
    {
        protected override float UnitsPerPoint => 0.1f;
    }

    /// <summary>
    /// Editable text field. Setting text updates the shown label and raises onValueChanged; the field is
    /// focused by ActivateInputField or a pointer press, and ending the edit (DeactivateInputField,
    /// deselect) raises onEndEdit, a submit raises onSubmit and onEndEdit.
    /// </summary>
    public class TMP_InputField : Selectable, IBeginDragHandler, IDragHandler, IEndDragHandler, ISubmitHandler
    {
        public enum InputType { Standard = 0, AutoCorrect = 1, Password = 2 }
        [Serializable] public class SubmitEvent : UnityEvent<string> { }
        [Serializable] public class OnChangeEvent : UnityEvent<string> { }

        private string m_Text = string.Empty;

        public SubmitEvent onEndEdit { get; set; } = new SubmitEvent();
        public OnChangeEvent onValueChanged { get; set; } = new OnChangeEvent();
        public TMP_Text textComponent { get; set; }
        public Graphic placeholder { get; set; }
        public InputType inputType { get; set; }
        public int characterLimit { get; set; }
        public char asteriskChar { get; set; } = '*';
        public bool isFocused { get; private set; }

        public string text
        {
            get => m_Text;
            set
            {
                var v = value ?? string.Empty;
                if (characterLimit > 0 && v.Length > characterLimit) v = v.Substring(0, characterLimit);
                if (v == m_Text) return;
                m_Text = v;
                ForceLabelUpdate();
                onValueChanged.Invoke(m_Text);
            }
        }

        /// <summary>Shows the text in the label, masked for passwords.</summary>
        public void ForceLabelUpdate()
        {
            if (textComponent)
                textComponent.text = inputType == InputType.Password ? new string(asteriskChar, m_Text.Length) : m_Text;
            if (placeholder) placeholder.enabled = m_Text.Length == 0;
        }

        public void ActivateInputField()
        {
            if (!IsActive() || !IsInteractable()) return;
            // Focus is taken at once in this stub, while TMPro's input field marks itself for
            // activation and becomes focused during its next update.
            isFocused = true;
        }

        public void DeactivateInputField()
        {
            if (!isFocused) return;
            isFocused = false;
            onEndEdit.Invoke(m_Text);
        }

        protected override void OnDisable()
        {
            DeactivateInputField();
            base.OnDisable();
        }

        public override void OnPointerDown(PointerEventData eventData)
        {
            base.OnPointerDown(eventData);
            ActivateInputField();
        }

        public override void OnDeselect(BaseEventData eventData)
        {
            DeactivateInputField();
            base.OnDeselect(eventData);
        }

        /// <summary>
        /// The drag handlers do nothing here, whereas TMPro's input field moves the caret and
        /// extends the text selection while the pointer drags.
        /// </summary>
        public virtual void OnBeginDrag(PointerEventData eventData) { }
        public virtual void OnDrag(PointerEventData eventData) { }
        public virtual void OnEndDrag(PointerEventData eventData) { }
    }
}
