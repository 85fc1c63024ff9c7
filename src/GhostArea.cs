/*
 * Publishes this object's position and uniform scale as global shader values for a spherical ghost
 * region and keeps at most one such component in the scene. OnEnable turns the global falloff on,
 * and OnDisable turns it off once no other instance remains.
 */
using System.Linq;
using UnityEngine;

[ExecuteInEditMode]
[DisallowMultipleComponent]
public class GhostArea : MonoBehaviour
{
    [HideInInspector, SerializeField]
    private bool initialized;

    private void OnEnable()
    {
        Shader.SetGlobalFloat("_GhostFalloff", 1f);

        //initialize the eraser with some usable defaults
        if (!initialized)
        {
            initialized = true;

            transform.localScale = Vector3.one * 0.5f;

            // A second GhostArea added anywhere in the scene removes itself at once.
            if (FindObjectsOfType<GhostArea>().Any(g => g != this)) {
                gameObject.name = "Game Object";
                DestroyImmediate(this);
            }
        }
    }

    private void OnDisable()
    {
        if (FindObjectsOfType<GhostArea>().Count(e => e != this) == 0)
        {
            Shader.SetGlobalFloat("_GhostFalloff", 0f);
        }
    }

    private void Update()
    {
        //individual component scaling doesn't make sense here
        var l = transform.localScale;
        float r;
        // The axis that differs from the other two is taken as the one just edited; scale (0.5,
        // 0.5, 2) becomes 2 on every axis.
        if (l.x == l.y) r = l.z;
        else if (l.x == l.z) r = l.y;
        else r = l.x;

        transform.localScale = Vector3.one * r;

        Shader.SetGlobalFloat("_GhostRadius", Mathf.Abs(transform.localScale.x));
        Shader.SetGlobalVector("_GhostCenter", transform.position);
    }
}
