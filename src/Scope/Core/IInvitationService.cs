/*
 * Reports whether users can be invited, with change notification, and sends one-click invites.
 */
using System.ComponentModel;
using System.Threading.Tasks;

namespace Scope.Core
{
	public interface IInvitationService : IService, INotifyPropertyChanged
	{
		bool CanInviteUsers { get; }

		Task<IOneClickInviteResponse> InviteUser(IOneClickInvite data);
	}
}
