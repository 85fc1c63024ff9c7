namespace Scope
{
    /// <summary>
    /// A trackable that is detected by SLAM tracking rather than by an image or model target.
    /// </summary>
    public interface IScopeSLAMTrackable : IScopeTrackable
    {
    }
}
