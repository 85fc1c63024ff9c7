/*
 * Represents failed API responses as Error objects, parsing the response body for an error code, a
 * message and per-field error lists. The base constructor starts from the HTTP status code and
 * lets values in the JSON body replace it. Subclasses pin ErrorCode and Message to fixed values,
 * while RawErrorCode and RawMessage keep what was parsed. Timeout and UnknownError carry only an
 * exception and keep the default raw values. ParseErrorCode reads just the code, so callers can
 * pick a subclass before constructing one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Newtonsoft.Json.Linq;
using System.Net;

namespace Scope
{
    public class Error
    {
        /// <summary>
        /// These defaults are kept when no body is parsed, as in Timeout and UnknownError.
        /// </summary>
        string rawMessage = "Unknown error occurred";
        string rawErrorCode = "999";
        /// <summary>
        /// Maps each field name to its list of messages, filled from the body's "errors" object.
        /// </summary>
        protected readonly Dictionary<string, string[]> errors = new Dictionary<string, string[]>();
        public Exception Exception { get; protected set; }

        /// <summary>
        /// Returns the body's error_code, or "999" when the body is not JSON or has no such key;
        /// parse failures are logged, not thrown.
        /// </summary>
        public static string ParseErrorCode(byte[] bytes)
        {
            JObject errorBody = new JObject();
            try
            {
                errorBody = JObject.Parse(Encoding.UTF8.GetString(bytes));
            }
            catch (Exception)
            {
                    UnityEngine.Debug.Log("Failed to parse error code for " + bytes);
            }

            if (errorBody["error_code"] != null)
                return (string)errorBody["error_code"];

            return "999";
        }

        public virtual string Message { get { return rawMessage; } }
        public virtual string ErrorCode { get { return rawErrorCode; } }
        public string RawErrorCode { get { return rawErrorCode; } private set { rawErrorCode = value; } }
        public string RawMessage { get { return rawMessage; } private set { rawMessage = value; } }
        public string Details { get; set; }

        public Error()
        {

        }

        public Error(byte[] bytes, System.Net.HttpStatusCode statusCode) {
            ParseRaw(bytes, statusCode);
            // RawMessage starts non-empty, so this fallback to the raw body text applies only when
            // the body's "error" value is JSON null or an empty string.
            if(string.IsNullOrEmpty(RawMessage))
                RawMessage = System.Text.Encoding.UTF8.GetString(bytes);
        }


        /// <summary>
        /// Matches by substring: HasError("email", "taken") is true when any message under "email"
        /// contains "taken".
        /// </summary>
        public bool HasError(string key, string value) {
            return errors.ContainsKey(key) && errors[key].Any(e => e.Contains(value));
        }
        
        public bool HasError(string value)
        {
            // Searches the raw message and every field's messages; unlike the keyed overload, it
            // ignores field names.
            return rawMessage.Contains(value) || errors.Any(e => e.Value.Any(r => r.Contains(value)));
        }
        
        /// <summary>
        /// The status code is recorded first so it survives when the body is empty or not JSON.
        /// Example: status 422 with body {"error_code":"423.1","error":"Locked"} gives RawErrorCode
        /// "423.1" and RawMessage "Locked".
        /// </summary>
        public void ParseRaw(byte[] bytes, System.Net.HttpStatusCode statusCode ) {
            rawErrorCode = ((int)statusCode).ToString();
            // Try to deserialize error message as JSON
            if (bytes == null)
                return;
            string json = Encoding.UTF8.GetString(bytes);
            if (string.IsNullOrEmpty(json))
                return;
            try {
                JObject r = JObject.Parse(json);

                if (r["error_code"] != null) {
                    rawErrorCode = (string)r["error_code"];
                }
                if (r["error"] != null)
                {
                    rawMessage = (string)r["error"];
                }
                if (r["errors"] != null)
                {
                    JObject errorsObj = r["errors"] as JObject;
                    if (errorsObj != null)
                    {
                        foreach (var pair in errorsObj)
                        {
                            JArray array = pair.Value as JArray;
                            // Fields whose value is not an array are skipped.
                            if (array != null)
                            {
                                errors.Add(pair.Key, array.Select(e => (string)e).ToArray());
                            }
                        }
                    }
                }
            }
            catch (Exception e) {
                // Parse failures are logged and leave in place whatever was set before the
                // failure.
                UnityEngine.Debug.LogError($"Failed to parse raw message with exception {e}");
            }
        }
    }

    public class Unauthorized : Error {
        /// <summary>
        /// These fixed codes replace ErrorCode only; RawErrorCode still holds the status or body
        /// code.
        /// </summary>
        public override string ErrorCode
        {
            get { return "401"; }
        }

        public override string Message { get { return "Unauthorized access"; } }

        public Unauthorized(byte[] bytes, System.Net.HttpStatusCode statusCode) : base(bytes, statusCode) { }
    }

    public class InternalServer : Error
    {
        public override string ErrorCode
        {
            get { return "500"; }
        }

        public override string Message { get { return "Internal Server Error"; } }

        public InternalServer(byte[] bytes, System.Net.HttpStatusCode statusCode) : base(bytes, statusCode) { }
    }

    public class TooManyRequests : Error
    {
        public override string ErrorCode
        {
            get { return "429"; }
        }

        public override string Message { get { return "Too Many Requests"; } }

        public TooManyRequests(byte[] bytes, System.Net.HttpStatusCode statusCode) : base(bytes, statusCode) { }
    }

    public class Offline : Error
    {
        public override string ErrorCode
        {
            get { return "999.2"; }
        }

        public override string Message { get { return "Internet connection not found"; } }

        public Offline(byte[] bytes, System.Net.HttpStatusCode statusCode) : base(bytes, statusCode) { }
    }

    public class Timeout : Error
    {

        public override string ErrorCode
        {
            get
            {
                return "999.1";
            }
        }

        public override string Message { get { return "Server timeout, please try again"; } }

        /// <summary>
        /// Uses the parameterless base constructor, so no body or status code is parsed.
        /// </summary>
        public Timeout(Exception e) {
            Exception = e;
        }
    }

    public class ParseError : Error
    {
        public override string ErrorCode
        {
            get
            {
                return "999.3";
            }
        }

        public override string Message { get { return "Error parsing server response"; } }

        public ParseError(byte[] bytes, System.Net.HttpStatusCode statusCode, Exception e) : base(bytes, statusCode) {
            Exception = e;
        }
    }

    public class UnknownError : Error
    {
        public override string ErrorCode
        {
            get
            {
                return "999.3";
            }
        }

        public override string Message { get { return "Unknown error"; } }

        public UnknownError(Exception e) {
            Exception = e;
        }
    }

}
