/*
 * An immutable invite reply holding a PIN and the URL where it is entered; the constructor stores
 * cmsUrl as PinEntryURL unchanged.
 */
using Scope.Core;

namespace Scope.WebModels
{
    public class OneClickInviteResponse : IOneClickInviteResponse
    {
        
        public string InvitePIN { get; }
        
        public string PinEntryURL { get; }

        public OneClickInviteResponse(string invitePIN, string cmsUrl)
        {
            InvitePIN = invitePIN;
            PinEntryURL = cmsUrl;
        }
    }
}
