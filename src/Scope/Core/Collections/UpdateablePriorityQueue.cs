using System;
using System.Collections.Generic;
using System.Linq;

namespace Scope.Core.Collections
{
    /// <summary>
    /// This is a basic queue with priority.  There is no guarantee on the order of objects once enqueued like
    /// there is with a regular queue.  They are removed from the queue sorted first by prioirty, then in the order they
    /// were enqueued.
    /// 
    /// There are a number of core functions and the underpinning dual queue system was built to optimize for very high
    /// performance on all of these operations:
    ///   * Figuring out which priority an item is supposed to be processed at
    ///   * Removing an item from the queue
    ///   * Changing the priority of the next item to be processed
    ///   * Enqueing and dequeing items
    /// </summary>
    public class UpdateablePriorityQueue<T>
    {
        /// <summary>
        /// Dequeue scans bins in this array's order, and Enum.GetValues returns values sorted by
        /// their numeric value, so the lowest-valued priority is always served first. Renumbering
        /// the enum changes service order.
        /// </summary>
        private QueuePriority[] priorities;
        /// <summary>
        /// Guards both dictionaries together. Every item in allItems must sit in exactly the bin
        /// its value names.
        /// </summary>
        private object syncLock = new object();

        public int Count
        {
            get
            {
                // Monitor locks are reentrant, so Dequeue can read Count while it already holds
                // this lock.
                lock (syncLock)
                {
                    return allItems.Count;
                }
            }
        }

        //This area where we keep track of all of the items in the queue.
        private Dictionary<T, QueuePriority> allItems = new Dictionary<T, QueuePriority>();

        //This area where we keep track of the items in the queue based on their priority
        private Dictionary<QueuePriority, OrderedHashSet<T>> prioritizedSets = new Dictionary<QueuePriority, OrderedHashSet<T>>();

        public UpdateablePriorityQueue()
        {
            priorities = (QueuePriority[])Enum.GetValues(typeof(QueuePriority));

            foreach (var p in priorities)
            {
                // Every defined priority gets a bin up front, so the prioritizedSets indexers
                // below never miss. A priority cast from an undefined number would throw
                // KeyNotFoundException.
                prioritizedSets.Add(p, new OrderedHashSet<T>());
            }
        }

        /// <summary>
        /// Remove the item at the beginning of the queue.  The one
        /// in the most critical priority bin, that was queued first
        /// </summary>
        public T Dequeue()
        {
            QueuePriority unused;
            return Dequeue(out unused);
        }

        public T Dequeue(out QueuePriority itemPriority)
        {
            lock (syncLock)
            {
                if (Count == 0)
                {
                    throw new InvalidOperationException("Queue is empty");
                }
                foreach (var p in priorities)
                {
                    //Grab the bin of items we are wanting
                    var timeQueue = prioritizedSets[p];
                    if (timeQueue.Count > 0)
                    {
                        //Get the first item in the hash set, one that has been around the longest
                        T item = timeQueue.First();

                        //De-queue it from the time prioritized set
                        timeQueue.Remove(item);

                        //Remove it from the item tracking
                        allItems.Remove(item);
                        itemPriority = p;

                        //And return it
                        return item;
                    }
                }
            }
            // Reached only when allItems is non-empty but every bin is empty.
            itemPriority = QueuePriority.Critical;
            return default(T);
        }

        /// <summary>
        /// Enqueue the item and assign it to the specified prioritry.
        /// <para>
        /// Enqueueing an item that is already in the queue moves it to the given priority bin
        /// instead of adding it a second time.
        /// </para>
        /// </summary>
        public void Enqueue(T item, QueuePriority priority)
        {
            lock (syncLock)
            {
                //Figure out if it is already in the queue
                QueuePriority oldPriority;
                // A null reference item throws ArgumentNullException from the dictionary here.
                if (!allItems.TryGetValue(item, out oldPriority))
                {
                    //If it is not, queue it up
                    prioritizedSets[priority].Add(item);
                    allItems.Add(item, priority);
                }
                else
                {
                    //Already queued, so move it to the requested priority level
                    ChangePriorityInternal(item, oldPriority, priority);
                }
            }
        }

        /// <summary>
        /// This is how items that are already in the queue are allowed to change priority.
        /// </summary>
        /// <param name="item"></param>
        /// <param name="newPriority"></param>
        public void ChangePriority(T item, QueuePriority newPriority)
        {
            lock (syncLock)
            {
                QueuePriority oldPriority;
                if (!allItems.TryGetValue(item, out oldPriority))
                {
                    throw new InvalidOperationException("Item was not found.  Use enqueue to ensure it is present instead?");
                }
                ChangePriorityInternal(item, oldPriority, newPriority);
            }
        }

        /// <summary>
        /// Check to see if this queue contains this item
        /// </summary>
        public bool Contains(T item)
        {
            lock (syncLock)
            {
                return allItems.ContainsKey(item);
            }
        }


        /// <summary>
        /// Clear all members from the queue, and trim the internal structures to free up memory
        /// </summary>
        public void Clear()
        {
            lock(syncLock)
            {
                allItems.Clear();
                foreach(var key in prioritizedSets.Keys)
                {
                    var items = prioritizedSets[key];
                    items.Clear();
                    // Only the bins are trimmed. allItems keeps its capacity after Clear.
                    items.TrimExcess();
                }
            }
        }

        /// <summary>
        /// The keystone function of this class.  Ensures that duplicates are not allowed.  And handles all of
        /// the bookkeeping datastructures to ensure the item is changed with the least amount of performance hit
        /// </summary>
        private void ChangePriorityInternal(T item, QueuePriority oldPriority, QueuePriority newPriority)
        {
            // Callers already hold this lock, so this re-entry is harmless and also keeps the
            // method safe on its own.
            lock (syncLock)
            {
                // Returning early means a repeat Enqueue at the same level keeps the item's place
                // in line instead of sending it to the back.
                if (oldPriority == newPriority)
                {
                    return;
                }
                prioritizedSets[oldPriority].Remove(item);
                // The item is re-added, so it lines up behind items already in the new bin and
                // loses its earlier enqueue position.
                prioritizedSets[newPriority].Add(item);
                allItems[item] = newPriority;
            }
        }
    }
}
