/*
 * Applies yaw and pitch deltas to an initial pose.
 */
namespace Scope
{
	public interface IVisionLibInitPoseAdjuster
	{
		void ApplyInitPoseAdjustment(float deltaYaw, float deltaPitch);
	}
}
