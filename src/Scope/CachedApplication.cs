/*
 * Reads Unity application and XR values once, when the class is first used, so later reads are
 * plain field reads.
 */
using UnityEngine;
using UnityEngine.XR;

namespace Scope {
    public static class CachedApplication {
        public static readonly bool IsEditor = Application.isEditor;
        public static readonly bool IsPlaying = Application.isPlaying;
        public static readonly RuntimePlatform ApplicationPlatform = Application.platform;
        public static readonly string ApplicationDataPath = Application.dataPath;
        public static readonly string ApplicationPersistentDataPath = Application.persistentDataPath; // hella slow - cache
        public static readonly string ApplicationTemporaryCachePath = Application.temporaryCachePath; // hella slow - cache

        // https://gamedev.stackexchange.com/a/141627
        public static readonly bool IsDeviceActive = XRSettings.isDeviceActive;
    }
}
