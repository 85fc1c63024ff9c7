/*
 * Holds Euler angles read from the JSON keys x, y and z, and converts them to a Unity Vector3 by
 * negating Y and Z, so (10, 20, 30) becomes (10, -20, -30).
 */
using Newtonsoft.Json;
using UnityEngine;

namespace Scope.BundleLoader
{
    [JsonObject(MemberSerialization.OptIn)]
    public struct SerializableEulerAngles
    {
        public const string X_KEY = "x";
        public const string Y_KEY = "y";
        public const string Z_KEY = "z";

        [JsonProperty(X_KEY)]
        public float X { get; set; }

        [JsonProperty(Y_KEY)]
        public float Y { get; set; }
        
        [JsonProperty(Z_KEY)]
        public float Z { get; set; }

        public Vector3 ToUnityVector3Convert()
        {
            return new Vector3(X, -Y, -Z);
        }
    }
}
