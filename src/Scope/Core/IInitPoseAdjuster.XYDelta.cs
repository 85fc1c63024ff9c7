/*
 * Service contract that takes x and y input deltas, reports whether adjusting is possible, and
 * resets.
 */
namespace Scope.Core
{
    public interface IInitPoseAdjuster : IService
    {
        bool CanAdjust { get; }
        bool HasAdjustment { get; }

        void Reset();
        void ReceiveInputDelta(float x, float y);
    }
}
