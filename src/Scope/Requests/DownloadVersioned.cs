/*
 * Downloads a file with the user's token as a query parameter and streams the body straight into
 * the cache, tagged with a version number. Cached returns the stored file's path only when the
 * cached version matches; IsCached checks presence regardless of version.
 */
using System.Net.Http;
using System.Threading.Tasks;
using System.IO;
using System;

namespace Scope.Requests
{
    public class DownloadVersioned : Request<string>, ICached<string> {
        readonly int version;

        public bool IsCached {
            get {
                return Cache.Contains(user, URL);
            }
        }

        public DownloadVersioned(Scope.Core.IUser user, string url, int version) : base(user, url) {
            this.version = version;
        }

        protected override HttpRequestMessage PrepareRequest()
        {
            string url = string.Format("{0}?user_token={1}", URL, user.AuthToken);
            return new HttpRequestMessage(HttpMethod.Get, url);
        }

        protected override Task<string> HandleResponse(byte[] data)
        {
            // Throws, so only the stream path in HandleStream yields a result.
            throw new InvalidOperationException("This type of request does not handle raw byte payloads.  Use HandleResponseStream instead");
        }

        protected override async Task<string> HandleStream(Stream stream) {
            return await Cache.CacheStream(user, URL, stream, version);
        } 

        public string Cached() {
            if(Cache.ContainsVersion(user, URL, version))
                return Cache.GetStreamPath(user, URL);
            return null;
        }


    }
}
