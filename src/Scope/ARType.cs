/*
 * Enumerates the AR platform kinds an IARPlatform reports, plus None.
 */
namespace Scope
{
    public enum ARType
    {
        None,
        Authoring,
        Wikitude,
        WindowsMixedReality,
        MobileARFoundation,
        ARCore,
        OpenCV,
        VisionLib
    }
}
