/*
 * A pooled byte buffer for video frames that rents from one static ArrayPool shared by all
 * instances.
 */
using System;
using System.Buffers;

namespace Scope.Core
{
    public class VideoPooledByteArray : PooledByteArray
    {
        const int BASE_IMAGE_PIXELBUFFER_SIZE = 3686400;
        const int MAX_ACTIVE_FRAMES = 25;

        /// <summary>
        /// ArrayPool.Create takes the largest array length to pool and the number of arrays kept
        /// per bucket. Requests longer than that maximum get arrays that are not pooled.
        /// </summary>
        static ArrayPool<byte> videoBytePool = ArrayPool<byte>.Create(BASE_IMAGE_PIXELBUFFER_SIZE, MAX_ACTIVE_FRAMES);

        public VideoPooledByteArray(int length)
        {
            bytePool = videoBytePool;
            // Rent can return an array longer than requested, so Length records the requested size
            // separately.
            bytes = bytePool.Rent(length);
            Length = length;
        }

        /// <summary>
        /// Shorten only lowers the logical Length and leaves the rented array as it is. A new
        /// length equal to the current one is allowed.
        /// </summary>
        public void Shorten(int newLength)
        {
            if (newLength > Length)
                throw new InvalidOperationException("New size must be smaller than the old");
            Length = newLength;
        }
    }
}
