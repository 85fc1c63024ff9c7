using System.Collections.Generic;
using System.Threading.Tasks;

namespace Scope.BundleLoader
{
	/// <summary>
	/// A single material may be shared by several scene nodes. Controllers are built for every node
	/// in sceneNodes, and they hook into SDK play events and step changes through the passed-in
	/// services.
	/// </summary>
	public interface IVideoPlaybackControllerFactory
	{
		/// <summary>
		/// Creates the video controllers for all video outset attached to the given material
		/// </summary>
		/// <param name="materialProperties">Outset custom property data</param>
		/// <param name="sceneNodes">All the nodes this material is attached to</param>
		/// <param name="scopeSDK">SDK for subscribing to play events</param>
		/// <param name="stepSelectableRegistry">Registry for reacting to changes in step</param>
		Task BuildVideoControllerForMaterial(IMaterialExtras materialProperties, IEnumerable<int> sceneNodes, IScopeSDK scopeSDK, IStepSelectableRegistry stepSelectableRegistry);
	}
}
