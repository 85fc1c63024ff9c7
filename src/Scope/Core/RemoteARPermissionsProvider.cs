using Scope.WebModels;
using System;
using UnityEngine;

namespace Scope.Core
{
	/// <summary>
	/// Answers remote AR licence questions for the signed-in user. It also re-raises company
	/// selection changes as PermissionsUpdated, because the company check depends on the selected
	/// company.
	/// </summary>
	public class RemoteARPermissionsProvider : ServiceBase, IRemoteARPermissionsProvider
	{
		private readonly IAuthenticationService authenticationService;
		private readonly ICompanyService companyService;

		public event EventHandler PermissionsUpdated;

		/// <summary>
		/// Initializes a new instance of the <see cref="RemoteARPermissionsProvider"/> class
		/// </summary>
		/// <param name="authenticationService">The authentication service</param>
		/// <param name="companyService">The companyu service</param>
		public RemoteARPermissionsProvider(IAuthenticationService authenticationService, ICompanyService companyService)
		{
			this.authenticationService = authenticationService ?? throw new ArgumentNullException(nameof(authenticationService));
			this.companyService = companyService ?? throw new ArgumentNullException(nameof(companyService));

			// Unsubscribed in CleanUp. Without that, the company service would keep this provider
			// alive.
			this.companyService.OnSelectedCompanyUpdated += this.OnCompanyUpdated;
		}

		/// <summary>
		/// Function to clean up event handlers
		/// </summary>
		public override void CleanUp()
		{
			base.CleanUp();
			this.companyService.OnSelectedCompanyUpdated -= this.OnCompanyUpdated;
		}

		private void OnCompanyUpdated(object sender, EventArgs e)
		{
			this.PermissionsUpdated?.Invoke(this, EventArgs.Empty);
		}

		/// <summary>
		/// This returns if the signed in user ha premissions to use remote ar.
		/// This requires a valid key in their license. This does not check for anything about companies.
		/// </summary>
		public bool IsUserPermitted => this.authenticationService.LicenseData.HasValidKeyOfType(LicenseType.RemoteAR);

		/// <summary>
		/// This returns if the signed in user has premissions to use remote ar with their currently selected company.
		/// This requires a valid key in their license and an active remote ar plan for their selected company.
		/// </summary>
		public bool IsUserInCurrentCompanyPermitted => this.authenticationService.LicenseData.CompanyHasValidKeyOfType(this.companyService.GetCurrentCompany().Permalink, LicenseType.RemoteAR);
	}
}
