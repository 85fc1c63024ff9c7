// Stand-in for the engine's Java bridge (UnityEngine.AndroidJavaObject/AndroidJavaClass). There
// is no Java VM off Android: as in the engine on other platforms, using the bridge throws.
using System;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        public AndroidJavaObject(string className, params object[] args) => ClassName = className;

        public string ClassName { get; }

        public T GetStatic<T>(string fieldName) =>
            throw new PlatformNotSupportedException("AndroidJavaObject is only supported on Android: " + ClassName);

        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
