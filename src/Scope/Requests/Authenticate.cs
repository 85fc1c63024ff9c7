/*
 * Signs a user in by posting an auth token, then turns the JSON reply into a User plus the
 * response object and caches the reply without the token. Known error codes in a failed reply map
 * to specific login error types.
 */
using System.Net;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Scope.Core;
using Scope.WebModels;
using UnityEngine;
using Newtonsoft.Json.Linq;
using Scope.Requests;

namespace Scope.Requests
{
    public class AuthResponse
    {
        public readonly User User;
        public readonly JObject Response;

        public AuthResponse(User user, JObject response)
        {
            User = user;
            Response = response;
        }
    }

    public class Authenticate : JSONPost<AuthResponse>
    {
        static JObject MakeJSON(string token)
        {
            JObject json = new JObject();
            json.Add("user", new JObject() { new JProperty("auth_token", token) });
            return json;
        }

        /// <summary>
        /// No user exists yet, so the request is made with a null user; the body is
        /// {"user":{"auth_token":token}}.
        /// </summary>
        public Authenticate(string token) : base(null, Scope.Endpoints.API_URL + "/api/v2/users/sign_in.json", MakeJSON(token)) { }
        
        public override Error CustomHandleError(byte[] bytes, HttpStatusCode statusCode) {
            switch (Error.ParseErrorCode(bytes)) {
                case "423.1":
                    return new Login.AccountLocked(bytes, statusCode);
                case "423.2":
                    return new Login.AccountNotConfirmed(bytes, statusCode);
                case "401.1":
                    return new Login.IncorrectCredentials(bytes, statusCode);
                default:
                    // Any other code, including the "999" fallback for unparseable bodies, yields
                    // a generic Error.
                    return new Error(bytes, statusCode);
            }
        }

        protected override Task<AuthResponse> HandleResponse(byte[] data)
        {
            var json = JObject.Parse(System.Text.Encoding.UTF8.GetString(data));
            var user = MakeUser(json);
            // The User is built before the token is removed, and the returned AuthResponse shares
            // this stripped object.
            json.Remove("auth_token"); // Remove token before caching
            Cache.CacheDocument(user, URL, json, 0);
            return Task.FromResult(new AuthResponse(user, json));
        }

        protected virtual User MakeUser(JObject obj) {
            return new User(obj);
        }
    }
}
