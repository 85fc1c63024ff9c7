/*
 * Forwards each log message from the glTF loader to the Unity console as an ordinary log entry.
 */
using UnityEngine;
using GLTF;

namespace Scope.BundleLoader
{
    public class UnityGLTFDebugLogger : IGLTFLogger
    {
        public void Log(string value)
        {
            Debug.Log(value);
        }
    }
}
