/*
 * Draws a leader line from this object to a target object and keeps a text label at this object's
 * position, turned to face the active AR camera. Start finds or creates the LineRenderer and
 * TextMesh once, and Update then refreshes the line's color and endpoints, the label text, its
 * material and its anchor every frame, in edit mode as well as play mode. Update does nothing
 * until both a target and the AR platform camera are present.
 */
using UnityEngine;
using Scope;

[ExecuteInEditMode]
public class Callout : MonoBehaviour
{
    public GameObject target;
    
    public Color Color = Color.white;

    public bool OverrideText;
    public string Text;

    private TextMesh textMesh;
    private LineRenderer line;
    private Renderer textRenderer;

    void Start()
    {
        line = gameObject.GetComponent<LineRenderer>();
        
        // The thin width and the shadow and motion-vector settings are applied only to a
        // LineRenderer added here; one already on the object keeps its own settings.
        if (line == null) {
            line = gameObject.AddComponent<LineRenderer>();
            line.startWidth = 0.01f;
            line.endWidth = 0.01f;

            line.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
            line.receiveShadows = false;
            line.motionVectorGenerationMode = MotionVectorGenerationMode.ForceNoMotion;
        }
        
        // Attempt to get the TextMesh component. If there isn't one, create it.
        if (textMesh == null) {
            // GetComponentInChildren also checks this object itself, so a TextMesh on it or on any
            // child is reused before a new one is made.
            textMesh = GetComponentInChildren<TextMesh>();
        }
        if (textMesh == null) {
            textMesh = CreateText();
        }

        // Cached so Update can compare and swap the label's material without looking the renderer
        // up each frame.
        textRenderer = textMesh.gameObject.GetComponent<Renderer>();
    }

    void Update()
    {
        if (target == null) {
            return;
        }
        
        var cam = ScopeSDK.ARPlatform.Camera;

        if (cam == null) {
            return;
        }

        line.startColor = Color;
        line.endColor = Color;
        
        line.SetPosition(0, gameObject.transform.position);
        line.SetPosition(1, target.transform.position);

        // Text is copied only while OverrideText is set; otherwise the label keeps whatever text
        // it already has.
        if (textMesh.text != Text && OverrideText) {
            textMesh.text = Text;
        }

        // Check to see if the material need to be updated to include the font texture.
        // If this was called every frame it would break the dynamic material batching.
        if (textRenderer.sharedMaterial == textMesh.font.material) {
            // The copy is a different instance from the font's own material, so once it is
            // assigned this branch stops running for that label.
            textRenderer.sharedMaterial = new Material(textMesh.font.material);
            textRenderer.sharedMaterial.shader = Resources.Load("Shaders/BillboardFont") as Shader;
        }

        // Keeps the callout itself unrotated so only the text turns toward the camera.
        transform.rotation = Quaternion.identity;
        textMesh.transform.rotation = cam.transform.rotation;

        var vpPos1 = cam.WorldToViewportPoint(transform.position);
        var vpPos2 = cam.WorldToViewportPoint(target.transform.position);
        
        float relativeHeight = vpPos1.y - vpPos2.y;
        
        // Viewport y grows upward, so a callout above or level with its target anchors its text at
        // the bottom edge and the text sits above the point; 0.6 − 0.4 = 0.2 gives LowerCenter,
        // while a negative value hangs the text below.
        if (relativeHeight >= 0) {
            textMesh.anchor = TextAnchor.LowerCenter;
        } else {
            textMesh.anchor = TextAnchor.UpperCenter;
        }
        
        // Reset every frame so the text stays on the callout's origin after the anchor changes.
        textMesh.transform.localPosition = Vector3.zero;
    }

    private TextMesh CreateText()
    {
        var go = new GameObject();
        go.transform.parent = transform;
        go.transform.localPosition = Vector3.zero;
        go.transform.localRotation = Quaternion.identity;
        go.name = gameObject.name + " Text";

        textMesh = go.AddComponent<TextMesh>();
        textMesh.anchor = TextAnchor.LowerCenter;
        textMesh.alignment = TextAlignment.Center;
        textMesh.fontSize = 48;
        // The text color is taken from Color only here; Update recolors the line but not the text.
        textMesh.color = Color;
        textMesh.font = Resources.GetBuiltinResource<Font>("Arial.ttf");

        go.GetComponent<Renderer>().material = new Material(textMesh.font.material);

        return textMesh;
    }
}
