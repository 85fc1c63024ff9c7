/*
 * Signs a user in with either a username and password or a stored token, posting JSON without an
 * existing user and turning the reply into an AuthResponse. The reply builds the user object
 * first, then the same JSON, stripped of its token and key fields, is passed along with it. Failed
 * sign-ins map known error codes to specific Error subclasses with their own messages.
 */
using Newtonsoft.Json.Linq;
using System.Net;
using System.Text;
using System.Threading.Tasks;

namespace Scope.Requests {
    public class Login : JSONPost<Scope.Requests.AuthResponse> {
        /// <summary>
        /// Password sign-in also sends the system information, serialized as a nested "system"
        /// object.
        /// </summary>
        public Login(string username, string password, Core.SystemInformation systemInformation) : base(null, Endpoints.API_URL + "/api/v2/users/sign_in.json", MakeJson(username, password, systemInformation)) {}

        public Login(string token) : base(null, Endpoints.API_URL + "/api/v2/users/sign_in.json", MakeJSON(token)) {}

        /// <summary>
        /// Builds {"user": {"auth_token": token}}; unlike the password form, no system information
        /// is sent.
        /// </summary>
        protected static JObject MakeJSON(string token) {
            JObject json = new JObject();
            json.Add(new JProperty("user", new JObject(new JProperty("auth_token", token))));
            return json;
        }

        private static JObject MakeJson(string username, string password, Core.SystemInformation systemInformation) {
            JObject json = new JObject();
            JObject user = new JObject();
            user.Add(new JProperty("username", username));
            user.Add(new JProperty("password", password));
            json.Add(new JProperty("user", user));
            json.Add(new JProperty("system", JObject.FromObject(systemInformation)));
            return json;
        }

        protected override Task<AuthResponse> HandleResponse(byte[] data) {
            JObject json = JObject.Parse(Encoding.UTF8.GetString(data));
            WebModels.User user = MakeUser(json);
            // Removal happens after MakeUser has read the full object, so MakeUser sees the
            // complete reply while the JSON handed on in AuthResponse lacks these two fields.
            json.Remove("auth_token");
            json.Remove("encryption_key");
            return Task.FromResult(new AuthResponse(user, json));
        }

        /// <summary>
        /// Virtual so a subclass can build a different user type from the same sign-in reply.
        /// </summary>
        protected virtual WebModels.User MakeUser(JObject obj) {
            return new WebModels.User(obj);
        }

        public override Error CustomHandleError(byte[] data, HttpStatusCode statusCode) {
            // The error code string read from the response body picks the Error type; any
            // unrecognized code falls back to a plain Error.
            switch(Error.ParseErrorCode(data)) {
                case AccountLocked.ERROR_CODE:
                    return new AccountLocked(data, statusCode);
                case AccountNotConfirmed.ERROR_CODE:
                    return new AccountNotConfirmed(data, statusCode);
                case IncorrectCredentials.ERROR_CODE:
                    return new IncorrectCredentials(data, statusCode);
                default:
                    return new Error(data, statusCode);
            }
        }
        
        /// <summary>
        /// Each nested error fixes its code and a user-facing message and otherwise passes the body
        /// and status to Error.
        /// </summary>
        public class AccountLocked : Error {
            public const string ERROR_CODE = "423.1";
            public override string ErrorCode => ERROR_CODE;
            public override string Message => "Your account has been locked due to excess login attempts.";

            public AccountLocked(byte[] data, HttpStatusCode statusCode) : base(data, statusCode) {}
        }

        public class AccountNotConfirmed : Error {
            public const string ERROR_CODE = "423.2";
            public override string ErrorCode => ERROR_CODE;
            public override string Message => "Your account has not been confirmed and has exceeded its grace period";

            public AccountNotConfirmed(byte[] data, HttpStatusCode statusCode) : base(data, statusCode) {}
        }
        
        public class IncorrectCredentials : Error {
            public const string ERROR_CODE = "401.1";
            public override string ErrorCode => ERROR_CODE;
            public override string Message => "Incorrect username or password";
            
            public IncorrectCredentials(byte[] data, HttpStatusCode statusCode) : base(data, statusCode) {}
        }
    }
}
