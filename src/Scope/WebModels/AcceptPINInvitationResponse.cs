/*
 * Wraps an accept-invitation response and reads its deep_link string; a missing key leaves
 * DeepLink null.
 */
using Newtonsoft.Json.Linq;

namespace Scope.WebModels
{
    public class AcceptPINInvitationResponse : IAcceptPINInvitationResponse
    {
        public string DeepLink { get; }

        public AcceptPINInvitationResponse(JObject response)
        {
            DeepLink = (string) response["deep_link"];
        }
    }
}
