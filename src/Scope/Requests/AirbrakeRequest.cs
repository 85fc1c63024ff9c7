/*
 * Posts a prebuilt JSON string to the given URL. It logs the raw reply body, then parses the
 * response bytes into an AirbrakeResponse with DataContractJsonSerializer.
 */
using System.IO;
using System.Runtime.Serialization.Json;
using System.Text;
using System.Threading.Tasks;
using Sharpbrake.Client;
using UnityEngine;

namespace Scope.Requests
{
    // ReSharper disable once InconsistentNaming
    internal class AirbrakeRequest : Request<AirbrakeResponse>
    {
        protected readonly string jsonString;

        public AirbrakeRequest(string jsonString, string url) : base(null, url)
        {
            this.jsonString = jsonString;
        }

        protected override System.Net.Http.HttpRequestMessage PrepareRequest()
        {
            var request = new System.Net.Http.HttpRequestMessage(System.Net.Http.HttpMethod.Post, URL);

            var content = new System.Net.Http.ByteArrayContent(new UTF8Encoding().GetBytes(jsonString));
            content.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue("application/json");
            request.Content = content;
            
            // Accept is added to the client's default headers rather than to this message, so it
            // applies to every request that client sends.
            client.DefaultRequestHeaders.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("application/json"));
            
            return request;
        }

        protected override Task<AirbrakeResponse> HandleResponse(byte[] data)
        {
            
            Debug.Log("Response: " + Encoding.UTF8.GetString(data));
            // Simple dictionary format reads dictionaries as plain JSON objects instead of arrays
            // of Key/Value pairs.
            var settings = new DataContractJsonSerializerSettings
            {
                UseSimpleDictionaryFormat = true
            };

            var serializer = new DataContractJsonSerializer(typeof(AirbrakeResponse), settings);
        
            using (var stream = new MemoryStream(data))
            {
                stream.Position = 0;
                // ReadObject runs synchronously, so the result is complete before the using block
                // disposes the stream.
                return Task.FromResult((AirbrakeResponse)serializer.ReadObject(stream));
            }
        }
    }
}
