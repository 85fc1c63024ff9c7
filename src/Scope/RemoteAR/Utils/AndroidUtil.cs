/*
 * Thin wrappers over Unity's Android Java bridge: one makes a handle to a named Java class, the
 * other reads the current activity from UnityPlayer's static field.
 */
using UnityEngine;

namespace Scope.RemoteAR.Utils {
  public static class AndroidUtil {
    public static AndroidJavaClass GetAndroidClass(string className) {
      return new AndroidJavaClass(className);
    }

    public static AndroidJavaObject GetAndroidContext() {
      using (AndroidJavaClass unityPlayerClass =
          new AndroidJavaClass("com.unity3d.player.UnityPlayer")) {
        AndroidJavaObject context = unityPlayerClass.GetStatic<AndroidJavaObject>("currentActivity");
        return context;
      }
    }
  }
}
