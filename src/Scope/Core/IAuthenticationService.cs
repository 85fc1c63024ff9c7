/*
 * Authentication contract covering login status and its change event, and several sign-in routes:
 * credentials, strategy objects, demo, serverless, token and public catalog. It also covers
 * logout, EULA agreement, password reset, and the signed-in user's license and company
 * permissions.
 */
using System;
using System.Threading.Tasks;
using Scope.WebModels;

namespace Scope.Core
{
	public enum CredentialAuthenticationType
	{
		Standard,
		External
	}

    public interface IAuthenticationService : IService
    {
        event EventHandler OnLoginStatusChanged;
        LoginStatus LoginStatus { get; }

        /// <summary>
        /// Credential sign-in takes two steps. This call returns the authentication type for the
        /// email together with a completion object, whose CompleteCredentialAuthentication takes
        /// the password.
        /// </summary>
        Task<(CredentialAuthenticationType, ICredentialAuthenticationCompletion)> StartCredentialAuthentication(
            string email);

        Task<bool> Authenticate(IAuthenticationStrategy authenticationStrategy);
        Task<bool> AuthenticateAsDemoUser();
        Task<bool> AuthenticateAsServerlessUser(string username);
        Task<bool> AuthenticateWithToken(string token);
        Task<bool> AuthenticateWithPublicCatalogId(string catalogId);

        void Logout();

        event EventHandler UnAgreedToEulaChanged; 
        Eula UnAgreedToEula { get; }
        Task AgreeToEula(Eula eula);

        Task RequestPasswordReset(string username);

        IUser User { get; }
        ILicenseData LicenseData { get; }
        bool DoesCompanyHaveApplicationPermissions(ICompany company);
        string LastUsername { get; }
        bool IsCurrentUser(UserPermaLink permaLink);
        
        bool CanDemoAuthenticate { get; }
        bool CanAuthenticateWithCachedUser { get; }
        bool HasCachedServerlessUser { get; }
    }
}
