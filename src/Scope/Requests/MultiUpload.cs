using System;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;

namespace Scope.Requests {
    /// <summary>Abstract base class for making requests that use a multi-part form uploading of various file types</summary>
    /// <typeparam name="T">The data type of the result</typeparam>
    public abstract class MultiUpload<T> : Request<T> {
        /// <summary>The boundary string to separate different form entries</summary>
        public const string boundary = "Unitygc0p4Jq0M2Yt08jU534c0p";

        /// <summary>The names of each field in the form</summary>
        protected readonly string[] fieldNames;
        /// <summary>The raw data of each field in the form</summary>
        protected readonly byte[][] data;
        /// <summary>The names of each file in the form</summary>
        protected readonly string[] fileNames;
        /// <summary>The content types of each file in the form</summary>
        protected readonly string[] contentTypes;
        
        /// <summary>Creates a MultiUpload request</summary>
        /// <param name="user">The subect performing this request</param>
        /// <param name="url">The url of the endpoint this request will be send to</param>
        /// <param name="fieldNames">The names of each field in the form</param>
        /// <param name="data">The raw data of each file</param>
        /// <param name="fileNames">The names of each file in the form</param>
        /// <param name="contentTypes">The content types of each file in the form</param>
        protected MultiUpload(Core.IUser user, string url, string[] fieldNames, byte[][] data, string[] fileNames, string[] contentTypes) : base(user, url) {
            // Every array and the URL must be given; a null one fails here rather than in
            // PrepareRequest.
            if (url == null || fieldNames == null || data == null || fileNames == null || contentTypes == null) {
                throw new ArgumentNullException();
            }
            
            // The four arrays run in parallel: index i of each describes the same form part, so
            // all must be the same length.
            if(fieldNames.Length != data.Length || fieldNames.Length != fileNames.Length || fileNames.Length != contentTypes.Length) {
                throw new ArgumentException("Array type paramaters sizes do not match");
            }
            this.fieldNames = fieldNames;
            this.data = data;
            this.fileNames = fileNames;
            this.contentTypes = contentTypes;
        }
        
        /// <summary>
        /// Builds one multipart part per index, with its own type, file name and field name.
        /// </summary>
        protected override HttpRequestMessage PrepareRequest() {
            HttpRequestMessage request = base.PrepareRequest();
            request.Method = HttpMethod.Post;
            // A fixed boundary is used, so no file's bytes may contain this string.
            var form = new MultipartFormDataContent(boundary);
            for(int i=0; i < fieldNames.Length; i++) {
                // Each part wraps its byte array in a stream, so the arrays must not change before
                // the request is sent.
                var content = new StreamContent(new MemoryStream(data[i]));

                content.Headers.ContentType = new MediaTypeHeaderValue(contentTypes[i]);
                // Each part is marked as an attachment carrying both a field name and a file name,
                // so the server reads it as a file upload.
                content.Headers.ContentDisposition = new ContentDispositionHeaderValue("attachment");
                content.Headers.ContentDisposition.FileName = fileNames[i];
                content.Headers.ContentDisposition.Name = fieldNames[i];
                
                form.Add(content);
            }
            request.Content = form;
            return request;
        }
    }
}
