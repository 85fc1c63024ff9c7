/*
 * Sets a TextMeshPro text's font size from its character count through an animation curve,
 * checking for changes every frame, in edit mode too.
 */
using UnityEngine;
using TMPro;

[ExecuteInEditMode]
[RequireComponent(typeof(TMP_Text))]
public class TextLengthFontSizer : MonoBehaviour
{
    [SerializeField]
    private AnimationCurve curve;

    private TMP_Text tmpText;

    private void OnEnable()
    {
        tmpText = GetComponent<TMP_Text>();
        UpdateSize();
    }
    /// <summary>
    /// Starting at -1 makes the first Update resize. For example, 12 characters set fontSize to
    /// curve.Evaluate(12).
    /// </summary>
    private int lastLength = -1;

    private void Update()
    {
        var len = tmpText.text.Length;

        if (tmpText.text.Length != lastLength)
        {
            UpdateSize();
        }

        lastLength = len;
    }

    public void UpdateSize()
    {
        var value = tmpText.text.Length;
        tmpText.fontSize = curve.Evaluate(value);
    }
}
