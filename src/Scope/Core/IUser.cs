/*
 * A user's identity, auth token and account flags, extending company selection; EncryptionKey is
 * settable here, alongside the inherited CurrentCompany.
 */
namespace Scope.Core
{
	public interface IUser : ICompanyUser
	{
		string Name { get; }
		string Email { get; }
		string AuthToken { get; }
		string Username { get; }
		UserPermaLink PermaLink { get; }
		string EncryptionKey { get; set; }
		int ID { get; }
		bool IsDemoUser { get; }
		bool IsPublicUser { get; }
		bool Guest { get; }
	}
}
