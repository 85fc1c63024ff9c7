/*
 * IInitPoseAdjuster that always reports it cannot adjust and ignores reset and input calls.
 */
namespace Scope.Core
{
    public class UnsupportedInitPoseAdjuster : ServiceBase, IInitPoseAdjuster
    {
        public bool CanAdjust => false;
        public bool HasAdjustment => false;

        public void Reset() { }
        public void ReceiveInputDelta(float x, float y) { }
    }
}
