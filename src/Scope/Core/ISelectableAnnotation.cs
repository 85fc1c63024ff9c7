using UnityEngine;

namespace Scope.Core
{
  /// <summary>
  /// Represents an annotation that be currently or selected by a user.  The drawable annotation
  /// types will implement this interface and the annotation logic can work more ambiguously with these
  /// types. 
  /// </summary>
  public interface ISelectableAnnotation : IInteractiveAnnotation
  {
    /// <summary>
    /// VisiblySelected only affects how the annotation is shown. Selection logic works with
    /// annotations through this interface.
    /// </summary>
    bool VisiblySelected { get; set; }
    GameObject GetAttachedGameObject { get; }
  }
}
