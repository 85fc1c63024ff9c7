/*
 * Builds a view under a transform; a flag chooses whether the view is added to the cache.
 */
using UnityEngine;

namespace Scope.Core.UI {
    public interface IViewBuilder {
        IView Build(Transform transform, bool addViewToCache);
    }
}
