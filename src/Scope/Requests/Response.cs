using System.Net;
using System.Net.Http;
using Newtonsoft.Json.Linq;
using Scope.WebModels;

namespace Scope.Requests
{
    /// <summary>
    /// Represents an object result from the server.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class Response<T>
    {
        public HttpResponseMessage ResponseMessage { get; set; }

        public byte[] data { get; set; }

        /// <summary>
        /// The returned value by the server. The result of the call.
        /// </summary>
        public T Content { get; set; }

        /// <summary>
        /// The returned error by the server, if any.
        /// If there is an error, the content will not be set.
        /// </summary>
        public Error Error { get; set; }

        public Response(T obj, byte[] data, HttpResponseMessage responseMessage, Error error = null) : this(data,
            responseMessage: responseMessage, error: error)
        {
            this.Content = obj;
        }

        public Response(byte[] data, HttpResponseMessage responseMessage, Error error = null)
        {
            this.data = data;
            this.ResponseMessage = responseMessage;
            this.Error = error;

            // Any non-success response with no explicit error gets a generic Error, so callers can
            // test Error alone.
            if (responseMessage != null && !responseMessage.IsSuccessStatusCode && this.Error == null)
            {
                this.Error = new Error(data, responseMessage.StatusCode);
            }
        }

        public Response(Error error)
        {
            // Error-only responses get a placeholder 303 message so ResponseMessage is never null;
            // data stays null.
            this.ResponseMessage = new HttpResponseMessage(HttpStatusCode.SeeOther);
            this.Error = error;
        }
    }
}
