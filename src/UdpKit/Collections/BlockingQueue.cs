/*
 * One lock on items guards both the queue and closed, and Wait releases that lock while it blocks.
 * Close takes priority over items: once closed, TryDequeue returns false even when items are still
 * queued.
 */
using System.Collections.Generic;
using System.Threading;

namespace UdpKit.Collections {
    /// <summary>
    /// Thread-safe queue whose TryDequeue blocks until an item arrives; after Close it returns
    /// false at once.
    /// </summary>
    public class BlockingQueue<T> {
        private readonly Queue<T> items = new Queue<T>();
        private bool closed;

        public void Enqueue(T item) {
            lock (this.items) {
                this.items.Enqueue(item);
                // Pulse wakes one waiter, which is enough for the one item just added.
                Monitor.Pulse(this.items);
            }
        }

        public bool TryDequeue(out T item) {
            lock (this.items) {
                // A loop rather than an if, because a woken consumer must re-check: another
                // consumer may already have taken the item.
                while (this.items.Count == 0 && !this.closed) {
                    Monitor.Wait(this.items);
                }
                if (this.closed) {
                    item = default(T);
                    return false;
                }
                item = this.items.Dequeue();
                return true;
            }
        }

        public void Close() {
            lock (this.items) {
                this.closed = true;
                // PulseAll wakes every waiting consumer so that each one sees closed.
                Monitor.PulseAll(this.items);
            }
        }
    }
}
