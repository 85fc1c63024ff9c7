/*
 * Collection contract where items are added, removed, selected and deselected, with events
 * reporting each selection change.
 */
using System;

namespace Scope.Core.Collections
{
  public interface IMutuallyExclusiveCollection<T>
  {
    event Action<T> Selected;
    event Action<T> Deselected;

    void Add ( T item );

    void Remove ( T item );

    void Select ( T item );

    void Deselect ( T item );
  }
}
