/*
 * Binds a TextMeshPro text's content and colour to a data-binding model. Init runs once, whether
 * reached from Awake or called directly. It wires the label and colour actions, and it disables
 * the component if no TMP_Text is found. Label values are either shown as text or inserted into a
 * format string.
 */
using Foundation.Databinding;
using UnityEngine;
using TMPro;

[RequireComponent(typeof(TMP_Text))]
public class TextMeshProBinder : BindingBase
{
    [HideInInspector]
    public BindingInfo ColorBinding = new BindingInfo { BindingName = "Color" };

    [SerializeField]
    private string formatString = string.Empty;

    [HideInInspector]
    public BindingInfo LabelBinding = new BindingInfo { BindingName = "Label" };

    protected bool isInitialzed;

    protected TMP_Text label;

    protected TextLengthFontSizer sizer;

    protected void Awake()
    {
        Init();
    }

    public override void Init()
    {
        if (isInitialzed) return;
        isInitialzed = true;

        label = GetComponent<TMP_Text>();
        sizer = GetComponent<TextLengthFontSizer>();

        if (label == null)
        {
            Debug.LogError("Could not find TMP_Text component to bind to.");
            enabled = false;
            return;
        }

        LabelBinding.Action = UpdateLabel;
        LabelBinding.Filters = BindingFilter.FilterN10;

        ColorBinding.Action = UpdateColor;
        ColorBinding.Filters = BindingFilter.FilterN10;
        ColorBinding.FilterTypes = new[] { typeof(Color) };
    }

    private void UpdateLabel(object arg)
    {
        // A null value shows as empty text.
        var text = arg == null ? string.Empty : arg.ToString();

        if (label)
        {
            if (string.IsNullOrEmpty(formatString))
            {
                if (DebugMode) Debug.Log(formatString);
                label.text = text;

                // Resizes right away instead of waiting for the sizer's next Update.
                if (sizer)
                {
                    sizer.UpdateSize();
                }
            }
            else
            {
                // The value is passed unconverted, so numeric formats apply; for example, the
                // format "{0:0.0} m" with 3.14159 shows "3.1 m".
                label.text = string.Format(formatString, arg);
            }
        }
    }

    private void UpdateColor(object arg)
    {
        if (label)
        {
            label.color = (Color) arg;
        }
    }
}
