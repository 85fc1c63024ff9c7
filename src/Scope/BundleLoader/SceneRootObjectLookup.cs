/*
 * Maps scene indices to the root GameObject of each scene through one dictionary.
 */
namespace Scope.BundleLoader
{
    using System.Collections.Generic;
    using UnityEngine;

    public class SceneRootObjectLookup : ISceneRootObjectLookup
    {
        readonly Dictionary<int, GameObject> sceneObjectLookup = new Dictionary<int, GameObject>();

        public void Add(int sceneIndex, GameObject sceneRootObject)
        {
            // Dictionary.Add throws on an index that is already present, and Remove on an absent
            // index does nothing.
            sceneObjectLookup.Add(sceneIndex, sceneRootObject);
        }

        public void Remove(int sceneIndex)
        {
            sceneObjectLookup.Remove(sceneIndex);
        }

        public bool TryGetSceneRootObject(int sceneIndex, out GameObject sceneRootObject)
        {
            return sceneObjectLookup.TryGetValue(sceneIndex, out sceneRootObject);
        }
    }
}
