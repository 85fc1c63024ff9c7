/*
 * Fetches the number of sequences in an AR content item by reading sequence_count from the JSON
 * the API returns for that item.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Threading.Tasks;
using UnityEngine;

namespace Scope.Requests
{
    public class GetARContentSequenceCount : Request<int>
    {
        public GetARContentSequenceCount(Scope.Core.IUser user, int arContentId) : base(user, Scope.Endpoints.API_URL + String.Format("/api/v2/ar_contents/{0}/ar_content_sequence.json", arContentId)) { }

        protected override Task<int> HandleResponse(byte[] data)
        {
            try
            {
                JObject json = JObject.Parse(System.Text.Encoding.UTF8.GetString(data));
                // Only malformed JSON yields 0; a missing or non-integer sequence_count is not
                // caught here and propagates.
                return Task.FromResult(json["sequence_count"].Value<int>());
            }
            catch (JsonReaderException e)
            {
                Debug.LogException(e);
                Debug.LogError("Failed to parse sequence count as JSON");
                return Task.FromResult(0);
            }

        }
    }
}
