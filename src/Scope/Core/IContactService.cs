/*
 * The contact model and the contacts service. Presence ranges from Incompatible to Online, and
 * sorting is by name, status or recent call. The service exposes the contact list with added,
 * removed, received and presence events, plus asynchronous refresh and reset.
 * ICredentialAuthenticationCompletion also lives here and finishes credential sign-in with a
 * password.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading.Tasks;
using Scope.RemoteAR;

namespace Scope.Core
{
    public enum ContactPresence
    {
        Incompatible,
        Offline,
        Background,
        Busy,
        Online
    }

    public enum ContactsSortMode
    {
        Name,
        Status,
        RecentlyCalled
    }

    public interface IContact : INotifyPropertyChanged
    {
        UserPermaLink Permalink { get; }
        string Name { get; }
        ContactPresence Presence { get; }
        /// <summary>
        /// Nullable, so a contact may have no last call time.
        /// </summary>
        DateTime? LastCallTime { get; set; }
    }

    public interface IContactsService : IService
    {
        event EventHandler<ContactEventArgs> OnContactAdded;
        event EventHandler<ContactEventArgs> OnContactRemoved;
        event EventHandler OnContactsReceived;
        event EventHandler<ContactEventArgs> OnContactPresence;

        IEnumerable<IContact> Contacts { get; }

        bool ContactsLoaded { get; }
        bool IsRefreshing { get; }
        Task RefreshAsync();

        void ResetContacts();
    }

    public interface ICredentialAuthenticationCompletion
    {
        Task<bool> CompleteCredentialAuthentication(string password);
    }
}
