/*
 * Contract for PIN-invitation replies that expose a deep link.
 */
namespace Scope.WebModels {
    public interface IAcceptPINInvitationResponse {
        string DeepLink { get; }
    }
}
