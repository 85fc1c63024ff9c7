using UnityEngine;

namespace Scope.BundleLoader
{
	/// <summary>
	/// Find a scene root object given it's scene id (index)
	/// </summary>
	public interface ISceneRootObjectLookup
	{
		/// <summary>
		/// Add a scene index to a root scene object
		/// </summary>
		void Add(int sceneIndex, GameObject sceneRootObject);

		/// <summary>
		/// Remove a scene index
		/// </summary>
		void Remove(int sceneIndex);

		/// <summary>
		/// Search for a scene's root object
		/// </summary>
		bool TryGetSceneRootObject(int sceneIndex, out GameObject sceneRootObject);
	}
}
