using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Scope.Core;
using System;
using System.Collections.Specialized;
using System.Threading.Tasks;

namespace Scope.Requests
{
    /// <summary>
    /// Creates or continues a session and returns its guid, or Guid.Empty when the response is not
    /// valid JSON.
    /// </summary>
    public class CreateWorkInstructionSession : JSONPost<Guid>
    {
        // Endpoints for CreateSession
        public const string CONTINUE_WORKINSTRUCTION_SESSIONS_URL = "/api/v2/ar_contents/{0}/work_instruction_sessions.json";
        /// <summary>
        /// This URL already has a query string, so external data is appended with '&amp;'. The
        /// continue URL has none and uses '?'.
        /// </summary>
        public const string CREATE_WORKINSTRUCTION_SESSIONS_URL = "/api/v2/ar_contents/{0}/work_instruction_sessions.json?session_type={1}";

        /// <summary>
        /// Request a session guid to upload events to.
        /// </summary>
        /// <param name="user">The same User object used to download the ar content</param>
        /// <param name="arContentId">AR Content ID</param>
        /// <param name="parentGuid">In the case of a continued session, this is the session guid of the session that was resumed</param>
        /// <param name="catalogMetaData">the assigned id's for the workinsturction</param>
        public CreateWorkInstructionSession(IUser user, int arContentId, Guid parentGuid, NameValueCollection catalogMetaData) : base(user, GenerateURLPathForContinue(arContentId, catalogMetaData), PostBody(parentGuid))
        {

        }

        /// <summary>
        /// Request a session guid to upload events to.
        /// </summary>
        /// <param name="user">The same User object used to download the ar content</param>
        /// <param name="arContentId">AR Content ID</param>
        /// <param name="catalogMetaData">the assigned id's for the workinsturction</param>
        /// <param name="sessionType">the session type</param>
        public CreateWorkInstructionSession(IUser user, int arContentId, NameValueCollection catalogMetaData, SessionTypes sessionType) : base(user, GenerateURLPathForCreate(arContentId, catalogMetaData, sessionType), PostBody())
        {

        }

        protected override Task<Guid> HandleResponse(byte[] data)
        {
            try
            {
                JObject json = JObject.Parse(System.Text.Encoding.UTF8.GetString(data));
                try
                {
                    // A missing "session_guid" throws NullReferenceException and a malformed value
                    // throws FormatException. Neither is caught here.
                    return Task.FromResult(new Guid(json["session_guid"].ToString()));
                } catch (JsonSerializationException e)
                {
                    UnityEngine.Debug.LogError(string.Format("Failed to deserialize JSON response:\n {0}\n\nJsonSerializationException: {1}", json, e.Message));
                    return Task.FromResult(Guid.Empty);
                }
            }
            catch (JsonReaderException e)
            {
                UnityEngine.Debug.LogException(e);
                UnityEngine.Debug.LogError("Failed to parse Create Session response as JSON");
                return Task.FromResult(Guid.Empty);
            }
        }

        static JObject PostBody(Guid parentGuid)
        {
            // Sends the resumed session's guid, and Guid.Empty is sent as is if passed.
            return new JObject { ["previous_session_guid"] = parentGuid };
        }

        static JObject PostBody() {
            return new JObject();
        }

        static string GenerateURLPathForContinue(int arContentId, NameValueCollection catalogMetaData)
        {
            JObject externalDataJSON = GetExternalDataJSON(catalogMetaData);
            string baseUrl = Scope.Endpoints.API_URL + string.Format(CONTINUE_WORKINSTRUCTION_SESSIONS_URL, arContentId);
            if (externalDataJSON is null)
            {
                return baseUrl;
            }
            // Example: {"a":"1"} becomes external_data=%7B%22a%22%3A%221%22%7D.
            string urlEncoded = "external_data=" + Uri.EscapeDataString(externalDataJSON.ToString(Formatting.None));
            return baseUrl + "?" + urlEncoded;
        }
        
        static string GenerateURLPathForCreate(int arContentId, NameValueCollection catalogMetaData, SessionTypes sessionType) {
            JObject externalDataJSON = GetExternalDataJSON(catalogMetaData);
            string baseUrl = Scope.Endpoints.API_URL + string.Format(CREATE_WORKINSTRUCTION_SESSIONS_URL, arContentId, sessionType.ToCMSEndpointString());
            if (externalDataJSON is null) {
                return baseUrl;
            }
            string urlEncoded = "&external_data=" + Uri.EscapeDataString(externalDataJSON.ToString(Formatting.None));
            return baseUrl + urlEncoded;
        }

        /// <summary>
        /// Returns null for null or empty metadata so no external_data parameter is added. A key
        /// holding several values gets them comma-joined by NameValueCollection.
        /// </summary>
        static JObject GetExternalDataJSON(NameValueCollection catalogMetaData) {
            if (catalogMetaData is null || catalogMetaData.Count == 0)
            {
                return null;
            }

            JObject json = new JObject();
            foreach (string value in catalogMetaData)
            {
                json.Add(value, catalogMetaData[value]);
            }

            return json;
        }
    }
}
