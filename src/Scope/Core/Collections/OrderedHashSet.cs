using System.Collections;
using System.Collections.Generic;

namespace Scope.Core.Collections
{
    /// <summary>
    /// A set that enumerates its items in the order they were added. Add, Remove and Contains
    /// are O(1).
    /// </summary>
    public class OrderedHashSet<T> : IEnumerable<T>
    {
        private Dictionary<T, LinkedListNode<T>> nodes = new Dictionary<T, LinkedListNode<T>>();
        private readonly LinkedList<T> order = new LinkedList<T>();

        public int Count => nodes.Count;

        /// <summary>
        /// Adds the item at the end; returns false if it is already in the set.
        /// </summary>
        public bool Add(T item)
        {
            if (nodes.ContainsKey(item))
            {
                return false;
            }
            nodes.Add(item, order.AddLast(item));
            return true;
        }

        public bool Remove(T item)
        {
            if (!nodes.TryGetValue(item, out var node))
            {
                return false;
            }
            nodes.Remove(item);
            order.Remove(node);
            return true;
        }

        public bool Contains(T item) => nodes.ContainsKey(item);

        public void Clear()
        {
            nodes.Clear();
            order.Clear();
        }

        /// <summary>
        /// Frees the memory the set no longer needs after items were removed.
        /// </summary>
        public void TrimExcess()
        {
            nodes = new Dictionary<T, LinkedListNode<T>>(nodes);
        }

        public IEnumerator<T> GetEnumerator() => order.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
