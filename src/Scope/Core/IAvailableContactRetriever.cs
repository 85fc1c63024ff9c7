using System;
using System.Threading.Tasks;

namespace Scope.Core
{
    /// <summary>
    /// A service that can be called to retrieve a contact, by looking
    /// for a matching contact from all known contacts (contact was previously retrieved from UserID).
    /// </summary>
    public interface IAvailableContactRetriever
    {
        /// <summary>
        /// Fires once a matching contact is found.
        /// </summary>
        event EventHandler FoundContact;

        event EventHandler FoundInitialContactPresence;

        /// <summary>
        /// This function is called to retrieve a contact from a specified UserID,
        /// and then await this function to get all the details of the contact and presence.
        /// </summary>
        Task<IContact> GetContactWithPresence(UserPermaLink contactPermalink);
    }
}
