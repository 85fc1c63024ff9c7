using UnityEngine;

namespace Scope
{
    /// <summary>
    /// Handles some canvas-related setup and teardown
    /// </summary>
    [ExecuteInEditMode]
    public class CanvasManager : MonoBehaviour
    {
        void OnEnable()
        {
            // NameToLayer returns -1 when no "UI" layer exists, so no canvas matches and nothing
            // changes.
            var uiLayer = LayerMask.NameToLayer("UI");
            var canvases = FindObjectsOfType<Canvas>();
            foreach (var canvas in canvases)
            {
                // Put child UI elements on UI Layer
                if (canvas.gameObject.layer == uiLayer)
                {
                    // Only direct children are moved to the UI layer; grandchildren keep whatever
                    // layer they already had.
                    for (int i = 0; i < canvas.gameObject.transform.childCount; ++i)
                    {
                        canvas.gameObject.transform.GetChild(i).gameObject.layer = uiLayer;
                    }
                }
            }
        }
    }
}
