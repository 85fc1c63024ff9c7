/*
 * Fetches application info for a user and returns the response body decoded as UTF-8 text, without
 * parsing it.
 */
using System.Threading.Tasks;
using Scope.Core;

namespace Scope.Requests
{
    public class GetApplicationInfo : Request<string>
    {
        public GetApplicationInfo(IUser user) : base(user, Endpoints.API_URL + Endpoints.APPLICATION_INFO) { }

        protected override Task<string> HandleResponse(byte[] data)
        {
            return Task.FromResult(System.Text.Encoding.UTF8.GetString(data));
        }
    }
}
