/*
 * Global-namespace contract for toggling a ghost effect, setting its alpha and exposing its
 * materials.
 */
using UnityEngine;

public interface IGhostEffectRenderer
{
    void Enable();
    void Disable();

    void SetAlpha(float alpha);

    Material[] GhostMaterials { get; }
}
