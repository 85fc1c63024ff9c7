/*
 * Describes a recording as a whole: format version, platform scale, and device model and OS,
 * written once at its start.
 */
namespace Scope.RemoteAR
{

    public class RecordingManifest
    {
        public Version Version;
        public float PlatformScale;
        public string DeviceModel;
        public string DeviceOS;
    }
}
