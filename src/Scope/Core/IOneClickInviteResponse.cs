/*
 * An invite result carrying the invite PIN and the PIN entry URL.
 */
namespace Scope.Core
{
    public interface IOneClickInviteResponse
    {
        string InvitePIN { get; }
        string PinEntryURL { get; }
    }
}
