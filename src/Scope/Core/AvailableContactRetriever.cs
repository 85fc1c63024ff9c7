using System;
using System.Linq;
using System.Threading.Tasks;
using UnityEngine;

namespace Scope.Core
{
	public class ContactNotFoundException : System.Exception
	{
		public ContactNotFoundException() { }
	}

	public class MasterServerTimeoutException : System.TimeoutException
	{
		public MasterServerTimeoutException() { }
	}

	public class ContactTimeoutException : System.TimeoutException
	{
		public ContactTimeoutException() { }
	}

	public class ContactPresenceTimeoutException : System.TimeoutException
	{
		public string ContactName { get; private set; }
		public ContactPresenceTimeoutException(string contactName)
		{
			ContactName = contactName;
		}
	}

	/// <summary>
	/// Finds a contact by permalink and waits for it to be reachable, with every wait measured in
	/// ticks from the tick provider. Each timeout below is in the same units that provider counts.
	/// </summary>
	public class AvailableContactRetriever : IAvailableContactRetriever
	{
		private readonly ITickProvider tickProvider;
		private readonly IContactsService contactsService;

		public event EventHandler FoundContact;
		public event EventHandler FoundInitialContactPresence;

		public const float MASTER_SERVER_CONNECTION_TIMEOUT = 30;
		public const float CONTACTS_TIMEOUT = 30;
		public const float INITIAL_PRESENCE_TIMEOUT = 30;
		public const float CONTACT_PRESENCE_WAIT = 60;

		public AvailableContactRetriever(ITickProvider tickProvider, IContactsService contactsService)
		{
			this.tickProvider = tickProvider ?? throw new ArgumentNullException(nameof(tickProvider));
			this.contactsService = contactsService ?? throw new ArgumentNullException(nameof(contactsService));
		}

		/// <summary>
		/// This method waits until the contact we want to call has been detected or throws if the contact could not be found within the specified timeout.
		/// Then it waits until the contact presence has changed to online or throws if no online presence is found within the specified timeout.
		/// If no online presence is found within the timeout, but the server was available and the contact was defined, it will return the contact.
		/// </summary>
		/// <param name="contactPermalink">The contact permalink to use for searching the contact</param>
		/// <returns>The contact that can be called</returns>
		public async Task<IContact> GetContactWithPresence(UserPermaLink contactPermalink)
		{
			Debug.Log($"[{nameof(AvailableContactRetriever)}] - {nameof(GetContactWithPresence)} - Getting presence for contact {contactPermalink}");

			// Wait for the initial call to succeed
			await WaitForMasterServer(MASTER_SERVER_CONNECTION_TIMEOUT);
			var contact = await GetContact(contactPermalink, CONTACTS_TIMEOUT);
			FoundContact?.Invoke(this, EventArgs.Empty);

			// Completed either straight away on the fast path or later by the property handler, so
			// the final wait sees the same task in both cases.
			var tcs = new TaskCompletionSource<IContact>();

			try
			{
				// Fast path in which we already the contact is in the state we want
				if (contact.Presence == ContactPresence.Online)
				{
					Debug.Log($"[{nameof(AvailableContactRetriever)}] - {nameof(GetContactWithPresence)} - Fast path - Contact {contact.Permalink} is already online");
					tcs.SetResult(contact);
				}
				else
				{
					Debug.Log($"[{nameof(AvailableContactRetriever)}] - {nameof(GetContactWithPresence)} - Contact {contact.Permalink} is not yet online, waiting for presence");
					// Subscribed before waiting, so an Online change that arrives during the
					// initial presence wait still completes the task.
					contact.PropertyChanged += Contact_PropertyChanged;
					await WaitForAnyPresence(INITIAL_PRESENCE_TIMEOUT);
				}
				FoundInitialContactPresence?.Invoke(this, EventArgs.Empty);

				// At this point we know we found our contact and a presence has been received
				// but now we want to wait for the presence of the contact to be online.
				return await TaskTickTimeout<IContact>.Create(tcs.Task, tickProvider, CONTACT_PRESENCE_WAIT,
					() => new ContactPresenceTimeoutException(contact.Name));
			}
			catch (Exception e)
			{
				// Apparently an issue where it doesn't work more than 20 sec when going from online to offline and back in quick successon.
				// We suppress this exception if the contact is callable.
				Debug.LogException(e);
				// Background also counts as callable here, even though the wait above only
				// completes on Online. A timeout with a Background contact therefore still returns
				// the contact.
				if (contact.Presence == ContactPresence.Online || contact.Presence == ContactPresence.Background)
				{
					Debug.LogWarning($"[{nameof(AvailableContactRetriever)}] - {nameof(GetContactWithPresence)} - Exception caught but the contact is callable, not rethrowing.");
					// return the contact anyway!
					return contact;
				}

				// Rethrowing with "throw e" resets the stack trace, but the original is already
				// logged just above.
				throw e;
			}
			finally
			{
				// Runs on every exit path, so the handler never outlives this call. Removing it
				// twice is harmless.
				contact.PropertyChanged -= Contact_PropertyChanged;
			}

			void Contact_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
			{
				// Only completes on Online. Other presence values keep the handler subscribed
				// until the timeout.
				if (e.PropertyName == nameof(IContact.Presence) && contact.Presence == ContactPresence.Online)
				{
					Debug.Log($"[{nameof(AvailableContactRetriever)}] - {nameof(GetContactWithPresence)} - {nameof(Contact_PropertyChanged)} - Contact {contact.Permalink} went online");
					tcs.SetResult(contact);
					// Unsubscribed right away so a second Online change cannot call SetResult
					// again, which would throw on an already completed task.
					contact.PropertyChanged -= Contact_PropertyChanged;
				}
			}
		}

		/// <summary>
		/// Treats "not refreshing" as the sign that the master server connection is ready. If
		/// refreshing never stops within the timeout, it throws MasterServerTimeoutException.
		/// </summary>
		private async Task WaitForMasterServer(float timeout)
		{
			await WaitForPredicateTickTimeout.Create(
				() => !contactsService.IsRefreshing,
				tickProvider,
				timeout,
				() => new MasterServerTimeoutException());
		}

		/// <summary>
		/// Matches by permalink equality. If the list has no match, this throws
		/// ContactNotFoundException instead of returning null.
		/// </summary>
		private async Task<IContact> GetContact(UserPermaLink contactPermalink, float timeout)
		{
			var contacts = await GetContacts(timeout);
			var foundContact = contacts.FirstOrDefault(c => c.Permalink.Equals(contactPermalink));
			if (foundContact != null)
			{
				return foundContact;
			}

			Debug.Log($"[{nameof(AvailableContactRetriever)}] - {nameof(GetContact)} - Contact was not found {contactPermalink}");
			throw new ContactNotFoundException();
		}

		private async Task<System.Collections.Generic.IEnumerable<IContact>> GetContacts(float timeout)
		{
			Debug.Log($"GetContacts");
			var tcs = new TaskCompletionSource<System.Collections.Generic.IEnumerable<IContact>>();

			// If contacts are already loaded, the task completes immediately and no handler is
			// attached.
			if (contactsService.ContactsLoaded)
			{
				tcs.SetResult(contactsService.Contacts);
			}
			else
			{
				contactsService.OnContactsReceived += ContactsService_OnContactsReceived;
			}

			try
			{
				return await TaskTickTimeout<System.Collections.Generic.IEnumerable<IContact>>.Create(tcs.Task, tickProvider, timeout,
					() => new ContactTimeoutException());
			}
			finally
			{
				// Removing a handler that was never added, as on the loaded path, has no effect.
				contactsService.OnContactsReceived -= ContactsService_OnContactsReceived;
			}

			void ContactsService_OnContactsReceived(object sender, EventArgs e)
			{
				Debug.Log($"OnContactsReceived");
				tcs.TrySetResult(contactsService.Contacts);
			}
		}

		/// <summary>
		/// Completes on the first presence event for any contact, not only the wanted one. Its only
		/// job is to confirm that presence data has started arriving.
		/// </summary>
		private async Task<bool> WaitForAnyPresence(float timeout)
		{
			var tcs = new TaskCompletionSource<bool>();

			contactsService.OnContactPresence += ContactsService_OnContactPresence;
			try
			{
				return await TaskTickTimeout<bool>.Create(tcs.Task, tickProvider, timeout,
					() => new ContactTimeoutException());
			}
			finally
			{
				contactsService.OnContactPresence -= ContactsService_OnContactPresence;
			}

			void ContactsService_OnContactPresence(object sender, ContactEventArgs e)
			{
				// A second event before the waiter resumes finds the task already completed.
				tcs.TrySetResult(true);
			}
		}
	}
}
