/*
 * Maps camera ids to built Unity cameras, with Try-pattern lookup and clearing.
 */
using UnityEngine;

namespace Scope.BundleLoader
{
	public interface ICameraLookup
	{
		void Add(CameraId id, Camera camera);
		bool TryGetValue(CameraId id, out Camera camera);
		void Clear();
	}
}
