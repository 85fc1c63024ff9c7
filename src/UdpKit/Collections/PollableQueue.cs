using System.Collections.Generic;
using System.Threading;

namespace UdpKit.Collections {
    /// <summary>
    /// Thread-safe queue whose consumer waits with Poll and then dequeues without blocking. Close
    /// wakes every waiter.
    /// </summary>
    public class PollableQueue<T> {
        private readonly Queue<T> items = new Queue<T>();
        private bool closed;

        public void Enqueue(T item) {
            lock (this.items) {
                this.items.Enqueue(item);
                Monitor.PulseAll(this.items);
            }
        }

        /// <summary>
        /// Waits up to timeout milliseconds (-1 forever) for an item; true when one is queued.
        /// </summary>
        public bool Poll(int timeout) {
            lock (this.items) {
                if (this.items.Count == 0 && !this.closed) {
                    Monitor.Wait(this.items, timeout);
                }
                return this.items.Count > 0;
            }
        }

        public bool TryNonBlockingDequeue(out T item) {
            lock (this.items) {
                if (this.items.Count > 0) {
                    item = this.items.Dequeue();
                    return true;
                }
                item = default(T);
                return false;
            }
        }

        public void Close() {
            lock (this.items) {
                this.closed = true;
                Monitor.PulseAll(this.items);
            }
        }
    }
}
