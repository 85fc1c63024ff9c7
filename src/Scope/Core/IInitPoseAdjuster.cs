namespace Scope.Core
{
	/// <summary>
	/// Service to adjust procedure initialization camera pose.
	/// </summary>
	public interface IInitPoseAdjuster : IService
	{
		/// <value>
		/// Returns true if the service available to be adjusted and has not been finalized.
		/// </value>
		bool CanAdjust { get; }

		/// <value>
		/// Returns true if the service has any adjustments applied.
		/// </value>
		bool HasAdjustment { get; }

		/// <summary>
		/// Reset the adjustment for current procedure initialization.
		/// </summary>
		void Reset();

		/// <summary>
		/// Receive delta yaw and delta pitch from other input, to be applied as adjustments to the
		/// camera pose.
		/// </summary>
		void ReceiveInputDelta(float deltaYaw, float deltaPitch);
	}
}
