/*
 * Holds one static shared instance that creates the depth pre-pass material once, from a custom
 * shader.
 */
using UnityEngine;

namespace Scope
{
    public class MaterialCache
    {
        // Singleton
        public static MaterialCache Instance { get; private set; } = new MaterialCache();

        public Material DepthPrePass { get; } = new Material(Shader.Find("Custom/GhostZ"));
    }
}
