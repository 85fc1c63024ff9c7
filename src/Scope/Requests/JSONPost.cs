/*
 * Base for requests that POST a JSON object: subclasses pass the object at construction and supply
 * HandleResponse.
 */
using System.Net.Http;
using System.Text;
using Newtonsoft.Json.Linq;

namespace Scope.Requests {
    public abstract class JSONPost<T> : Request<T> {
        protected readonly JObject post;

        protected JSONPost(Core.IUser user, string url, JObject post) : base(user, url) {
            this.post = post;
        }

        protected override HttpRequestMessage PrepareRequest() {
            HttpRequestMessage request = base.PrepareRequest();
            request.Method = HttpMethod.Post;
            // The object is serialized to text, encoded as UTF-8 and labelled application/json
            // before it replaces the base request's content.
            HttpContent data = new ByteArrayContent(new UTF8Encoding().GetBytes(post.ToString()));
            data.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue("application/json");
            request.Content = data;
            return request;
        }
    }
}
