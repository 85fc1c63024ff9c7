/*
 * Validates a contact for outgoing calls, returning true or false.
 */
namespace Scope.Core
{
    public interface IOutgoingCallValidator
    {
        bool ValidateContact(IContact contact);
    }
}
