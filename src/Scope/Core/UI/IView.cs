/*
 * A visible, cleanable view that exposes its Transform, whether it is active in the hierarchy, and
 * its child components; layouts are Small or Large.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Scope.Core.UI {

    public enum UILayoutType {
        Small,
        Large
    }

    public interface IView : IVisibleElement, ICleanupElement {
        Transform Transform { get; }
        bool IsActiveInHierarchy { get; }
        IEnumerable<T> GetComponentsInChildren<T>(bool includeInactive);
    }
}
