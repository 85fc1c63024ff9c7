using System;
using System.Buffers;

namespace Scope.Core
{
    /// <summary>
    /// A pooled byte array implementation that implements IDisposable and a Destructor to ensure the array is returned to it's originating pool. 
    /// </summary>    
    public class PooledByteArray : IDisposable
    {
        /// <summary>
        /// The rented array may be longer than requested; only the first Length bytes are
        /// meaningful.
        /// </summary>
        protected byte[] bytes;

        /// <summary>
        /// The Pool that holds the original byte array.
        /// </summary>
        protected ArrayPool<byte> bytePool = ArrayPool<byte>.Shared;

        /// <summary>
        /// Length of the valid data in the byte array in terms of bytes.
        /// </summary>
        public int Length { get; protected set; }

        /// <summary>
        /// The byte array. If Disposed, accessing it will return an ObjectDisposedException.
        /// </summary>
        public byte[] Bytes
        {
            get
            {
                if (disposed)
                {
                    throw new ObjectDisposedException(GetType().ToString());
                }

                return bytes;
            }
        }

        /// <summary>
        /// Create a new Instance of a pooled byte array.
        /// </summary>
        /// <param name="length">The Minimum size that the byte array should be. May return larger.</param>
        public PooledByteArray(int length)
        {
            // Rent may return a larger array than asked for; Length keeps the requested size.
            bytes = bytePool.Rent(length);
            Length = length;
        }

        /// <summary>
        /// Create a new Instance of a pooled byte array and set it to a copy of the input buffer.
        /// </summary>
        /// <param name="buffer">The buffer to copy.</param>
        public PooledByteArray(byte[] buffer)
        {
            bytes = bytePool.Rent(buffer.Length);
            Length = buffer.Length;
            // Only buffer.Length bytes are copied; bytes past Length keep whatever the pool's
            // previous renter left there.
            Array.Copy(buffer, bytes, Length);
        }

        /// <summary>
        /// Protected constructor for using the class in the inherited sense. If you need to use this, override the function too.
        /// </summary>
        protected PooledByteArray() { }

        /// <summary>
        /// IDisposable Implementation with Destructor to return array to the pool.
        /// </summary>
        ~PooledByteArray()
        {
            // Runs when an instance is collected without being disposed, so its array still goes
            // back to the pool.
            Dispose();
        }

        /// <summary>
        /// Marked as true when the instance has been Disposed. 
        /// </summary>
        private bool disposed;

        /// <summary>
        /// IDisposable implementation
        /// </summary>
        public void Dispose()
        {
            // The disposed flag makes repeat calls do nothing, so the array is returned to the
            // pool at most once.
            if (!disposed)
            {
                bytePool.Return(bytes);
                bytes = null;
                disposed = true;
            }
        }
    }
}
