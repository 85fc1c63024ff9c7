using System;
using System.Collections.Generic;

namespace UdpKit.Collections {
    /// <summary>
    /// Thread-safe pool that hands out idle objects, or new ones from the factory when none is idle,
    /// and keeps at most capacity returned objects.
    /// </summary>
    public class ObjectPool<T> {
        private readonly Stack<T> idle = new Stack<T>();
        private readonly Func<T> factory;
        private readonly int capacity;

        public ObjectPool(Func<T> factory, int capacity) {
            this.factory = factory ?? throw new ArgumentNullException(nameof(factory));
            this.capacity = capacity;
        }

        public T GetObject() {
            lock (this.idle) {
                if (this.idle.Count > 0) {
                    return this.idle.Pop();
                }
            }
            return this.factory();
        }

        public void PutObject(T item) {
            lock (this.idle) {
                if (this.idle.Count < this.capacity) {
                    this.idle.Push(item);
                }
            }
        }
    }
}
