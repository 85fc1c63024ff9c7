/*
 * Downloads image bytes and stores each response in a cache keyed by user and URL, so IsCached and
 * Cached can later answer from that same entry without a new request.
 */
using System.Threading.Tasks;

namespace Scope.Requests {
    public class ImageBytesDownload : Request<byte[]>, ICached<byte[]> {
        /// <inheritdoc/>
        public bool IsCached {
            get => Cache.Contains(user, URL);
        }

        public ImageBytesDownload(Core.IUser user, string url) : base(user, url) {}

        protected override Task<byte[]> HandleResponse(byte[] data) {
            Cache.CacheImageBytes(user, URL, data);
            return Task.FromResult(data);
        }

        /// <inheritdoc/>
        public byte[] Cached() {
            return Cache.GetImageBytes(user, URL);
        }
    }
}
