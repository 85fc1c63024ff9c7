namespace Scope.BundleLoader
{
	/// <summary>
	/// Used to play a video from a script module
	/// </summary>
	public interface IVideoPlaybackLookup
	{
		/// <summary>
		/// Returns true if the lookup contains a node with the provided index
		/// </summary>
		/// <param name="nodeIndex">Node index to search for</param>
		bool Contains(int nodeIndex);

		/// <summary>
		/// IF a video is configured to play on the provided node this will populate the out controller and return true. Otherwise returns false
		/// </summary>
		/// <param name="nodeIndex">Node to check</param>
		/// <param name="videoController">Video controller for the video that is to be played on the provided node</param>
		bool TryGetVideoControllerForNode(int nodeIndex, out IVideoPlaybackController videoController);

		/// <summary>
		/// Registers the provided video controller to the node
		/// </summary>
		/// <param name="nodeIndex">Node to add video controller for</param>
		/// <param name="videoController">Video controller to register to the node</param>
		void AddVideoControllerForNode(int nodeIndex, IVideoPlaybackController videoController);

		/// <summary>
		/// Clears all video controllers
		/// </summary>
		void Clear();
	}
}
