// Stand-in for the engine's device services: screen, input and location. No device is attached:
// they report idle values, or what a host set through their static members.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ScreenOrientation { Unknown = 0, Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, AutoRotation = 5 }
    public enum LocationServiceStatus { Stopped = 0, Initializing = 1, Running = 2, Failed = 3 }

    public static class Screen
    {
        public static int width = 1280, height = 720;
        public static ScreenOrientation orientation = ScreenOrientation.LandscapeLeft;
        public static Rect safeArea => new Rect(0, 0, width, height);
    }

    public static class Input
    {
        /// <summary>Mouse buttons and virtual buttons a host holds down; none by default.</summary>
        public static readonly HashSet<int> heldMouseButtons = new HashSet<int>();
        public static readonly HashSet<string> heldButtons = new HashSet<string>();

        public static LocationService location { get; } = new LocationService();
        public static bool GetMouseButton(int button) => heldMouseButtons.Contains(button);
        public static bool GetButton(string buttonName) => heldButtons.Contains(buttonName);
    }

    public struct LocationInfo
    {
        public float latitude, longitude, altitude, horizontalAccuracy, verticalAccuracy;
        public double timestamp;

        public LocationInfo(float latitude, float longitude, float altitude, float horizontalAccuracy, float verticalAccuracy, double timestamp)
        {
            this.latitude = latitude; this.longitude = longitude; this.altitude = altitude;
            this.horizontalAccuracy = horizontalAccuracy; this.verticalAccuracy = verticalAccuracy; this.timestamp = timestamp;
        }
    }

    /// <summary>
    /// The device's location service. The device is whatever a host sets: <see cref="DeviceFix"/> is the
    /// position it reports (none: the user has location turned off) and <see cref="DeviceStartStatus"/> the
    /// status a start leads to (Running; Failed for a broken receiver; Initializing for one that never gets a fix).
    /// </summary>
    public class LocationService
    {
        public static LocationInfo? DeviceFix;
        public static LocationServiceStatus DeviceStartStatus = LocationServiceStatus.Running;

        public bool isEnabledByUser => DeviceFix.HasValue;
        public LocationServiceStatus status { get; private set; } = LocationServiceStatus.Stopped;
        public LocationInfo lastData => status == LocationServiceStatus.Running && DeviceFix.HasValue ? DeviceFix.Value : default;

        public void Start() => status = isEnabledByUser ? DeviceStartStatus : LocationServiceStatus.Failed;
        public void Stop() => status = LocationServiceStatus.Stopped;
    }
}

namespace UnityEngine.XR
{
    public static class XRSettings
    {
        public static bool isDeviceActive => false;
    }
}
