/*
 * Invite data: email, phone, first and last names, a PIN invite flag and a validity check.
 */
namespace Scope.Core
{
    public interface IOneClickInvite
    {
        string Email { get; }
        string Phone { get; }
        string FirstName { get; }
        string LastName { get; }
        bool PinInviteEnabled { get; }
        bool IsValid();
    }
}
