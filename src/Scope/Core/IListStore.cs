/*
 * A generic list store service exposing its items, add and remove calls, and item-added and
 * item-removed events.
 */
using System;
using System.Collections.Generic;

namespace Scope.Core
{
    public interface IListStore<T> : IService
    {
        event EventHandler<ListStoreEventArgs<T>> OnItemAdded;
        event EventHandler<ListStoreEventArgs<T>> OnItemRemoved;

        IEnumerable<T> Items { get; }

        void AddItem(T item);
        void RemoveItem(T item);
    }
}
