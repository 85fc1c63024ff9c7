/*
 * Loads a UI prefab named after a view type from Resources and instantiates it. The prefab path is
 * "UI/Prefabs/" plus the type name, so a view class Foo loads "UI/Prefabs/Foo".
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Scope.Core.UI;

namespace Scope.RemoteAR.UI
{
    internal class CachableGenericViewLoader
    {
        /// <summary>
        /// Shared by every builder for the life of the process. A path that has been cached is
        /// returned even when a later call passes addToCache as false.
        /// </summary>
        private static Dictionary<string, GameObject> Cache = new Dictionary<string, GameObject>();

        public static GameObject Load(string path, bool addToCache)
        {
            if (Cache.ContainsKey(path))
            {
                return Cache[path];
            }

            if (addToCache)
            {
                var go = Resources.Load<GameObject>(path);
                Cache.Add(path, go);
                return go;
            }

            return Resources.Load<GameObject>(path);
        }
    }

	public class GenericViewBuilder<T> : IViewBuilder where T : MonoBehaviour, IView
    {
        public IView Build(Transform transform, bool addViewToCache)
        {
			var prefab = CachableGenericViewLoader.Load("UI/Prefabs/" + typeof(T).Name, addViewToCache);

            if (prefab == null)
            {
                throw new NullReferenceException(string.Format("Prefab for type {0} does not exist", typeof(T).Name));
            }

			// With a parent, worldPositionStays is false, so the prefab's local position, rotation
			// and scale are kept relative to that parent.
			return transform == null ? UnityEngine.Object.Instantiate(prefab).GetComponent<T>() : UnityEngine.Object.Instantiate(prefab, transform, false).GetComponent<T>();
        }
    }
}
