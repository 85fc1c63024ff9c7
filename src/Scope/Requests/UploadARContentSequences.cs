/*
 * Posts an AR content item's sequences as a JSON body and returns the sequence count the server
 * reports.
 */
using System.Threading.Tasks;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Scope.Requests
{
	public class UploadARContentSequences : JSONPost<int>
	{
		public UploadARContentSequences(Core.IUser user, int arContentId, JObject obj) : base(user, $"{Endpoints.API_URL}/api/v2/ar_contents/{arContentId}/ar_content_sequence.json", obj) { }

		protected override Task<int> HandleResponse(byte[] data)
		{
			try
			{
				return Task.FromResult(JObject.Parse(Encoding.UTF8.GetString(data))["sequence_count"].Value<int>());
			}
			catch (JsonReaderException e)
			{
				Debug.LogException(e);
				Debug.LogError($"Failed to parse sequence count as JSON");
				// Malformed JSON is logged and yields zero, the same result as a reply reporting
				// no sequences.
				return Task.FromResult(0);
			}
		}
	}
}
