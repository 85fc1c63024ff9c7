using System;
using Scope.Core.NetworkServices;
using Scope.WebModels;

namespace Scope.Core
{
    /// <summary>
    /// A class which provides information about if the user has the rights to use WorkLink
    /// </summary>
    public class WorkLinkPermissionsProvider : ServiceBase, IWorkLinkPermissionsProvider
    {
        /// <summary>
        /// Does the other client (if there is one in a call) support WorkLink. We do not know this until the call is stablished
        /// </summary>
        private bool otherIsAllowed;

        /// <summary>
        /// Are we on a call with a remote user?
        /// </summary>
        private bool isConnected;

        /// <summary>
        /// A provider of details about the current application platform.
        /// </summary>
        private readonly IApplicationModeConfigurationProvider applicationModeConfigurationProvider;
        /// <summary>
        /// A service which gives you access to try and set the feature toggle.
        /// </summary>
        private readonly IFeatureToggleService featureToggleService;
        /// <summary>
        /// The current Authentication service.
        /// </summary>
        private readonly IAuthenticationService authenticationService;
        /// <summary>
        /// The current Company service.
        /// </summary>
        private readonly ICompanyService companyService;
        /// <summary>
        /// The current Connection work link support class.
        /// </summary>
        private readonly IConnectionWorkLinkSupport connectionWorkLinkSupport;
        /// <summary>
        /// The current Connection eventer.
        /// </summary>
        private readonly IConnectionEventer connectionEventer;
        /// <summary>
        /// The current User.
        /// </summary>
        private readonly IUser user;

        /// <summary>
        /// Fired when the permissions change for the user.
        /// </summary>
        public event EventHandler PermissionsUpdated;

        /// <summary>
        /// Is the user permitted to use WorkLink?
        /// </summary>
        public bool IsUserPermitted => IsAllowed && authenticationService.LicenseData != null && authenticationService.LicenseData.HasValidKeyOfType(LicenseType.WorkLink);

        /// <summary>
        /// Is the user permitted to use WorkLink assuming that the current company is picked?
        /// </summary>
        public bool IsUserInCurrentCompanyPermitted => IsAllowed && authenticationService.LicenseData != null && authenticationService.LicenseData.CompanyHasValidKeyOfType(companyService.GetCurrentCompany().Permalink, LicenseType.WorkLink);

        /// <summary>
        /// Are we allowed to use worklink based on the license and the platform?
        /// </summary>
        private bool IsAllowed => SelfIsAllowed && OtherIsAllowed;

        /// <summary>
        /// Are we allowed to use the app/license assuming that the other user supports it?
        /// </summary>
        private bool SelfIsAllowed => featureToggleService.WorkLinkAllowed && PlatformSupportsWorkLink;

        /// <summary>
        /// Sets that the other is is allowed to use worklink if we are connected.
        /// </summary>
        private bool OtherIsAllowed
        {
            // While not connected the peer places no limit, so this reads true; once connected it
            // stays false until the peer's support packet sets otherIsAllowed.
            get { return !isConnected || otherIsAllowed; }
            // The setter always stores the value, even when not connected; the getter ignores it
            // until isConnected is true.
            set { otherIsAllowed = value; }
        }

        /// <summary>
        /// Does the platform allow for WorkLink usage?
        /// </summary>
        public bool PlatformSupportsWorkLink { get; }

        /// <summary>
        /// Can this user see local scenarios?
        /// </summary>
        public bool CanViewLocalScenarios => !user.IsDemoUser && IsUserPermitted;

        /// <summary>
        /// Can this user see/publish online scenarios?
        /// </summary>
        public bool CanViewOnlineScenarios => IsUserPermitted && !applicationModeConfigurationProvider.IsInServerlessMode;

        /// <summary>
        /// A constructor which injects dependencies.
        /// </summary>
        /// <param name="applicationModeConfigurationProvider">A provider of details about the current application platform.</param>
        /// <param name="featureToggleService">A service which gives you access to try and set the feature toggle.</param>
        /// <param name="authenticationService">The current Authentication service.</param>
        /// <param name="companyService">The company service currently in use.</param>
        /// <param name="connectionEventer">The current connection eventer.</param>
        /// <param name="connectionWorkLinkSupport">The current ConnectionWorkLinkSupport object.</param>
        /// <param name="user">The current user</param>
        public WorkLinkPermissionsProvider(IApplicationModeConfigurationProvider applicationModeConfigurationProvider, IFeatureToggleService featureToggleService, IAuthenticationService authenticationService, ICompanyService companyService, IConnectionEventer connectionEventer, IConnectionWorkLinkSupport connectionWorkLinkSupport, IUser user, bool platformSupportsWorkLink)
        {
            // Fixed for the lifetime of the provider; set only here.
            PlatformSupportsWorkLink = platformSupportsWorkLink;
            this.applicationModeConfigurationProvider = applicationModeConfigurationProvider ?? throw new ArgumentNullException(nameof(applicationModeConfigurationProvider));
            this.featureToggleService = featureToggleService ?? throw new ArgumentNullException(nameof(featureToggleService));
            this.authenticationService = authenticationService ?? throw new ArgumentNullException(nameof(authenticationService));
            this.companyService = companyService ?? throw new ArgumentNullException(nameof(companyService));
            this.connectionWorkLinkSupport = connectionWorkLinkSupport ?? throw new ArgumentNullException(nameof(connectionWorkLinkSupport));
            this.connectionEventer = connectionEventer ?? throw new ArgumentNullException(nameof(connectionEventer));
            this.user = user ?? throw new ArgumentNullException(nameof(user));

            // Every handler added here is removed in CleanUp; add and remove them in pairs.
            companyService.OnSelectedCompanyUpdated += OnCompanyUpdated;
            connectionEventer.OnConnected += ConnectionEventer_OnConnected;
            // A reconnect is handled like a connect, so our support flag is sent again and
            // listeners are told to re-read.
            connectionEventer.OnReconnected += ConnectionEventer_OnConnected;
            connectionEventer.OnDisconnected += ConnectionEventer_OnDisconnected;
            this.connectionWorkLinkSupport.OnConnectionWorkLinkSupport += ConnectionWorkLinkSupport_OnConnectionWorkLinkSupport;


        }

        /// <summary>
        /// Gets called when the user connects to a room.
        /// </summary>
        private void ConnectionEventer_OnConnected(CallDirection callDirection)
        {
            // Set before anything else so IsAllowed now depends on the peer's answer. After a
            // disconnect otherIsAllowed is false, so WorkLink reads as not allowed until the peer
            // replies.
            isConnected = true;

            // Only our own capability is sent. IsAllowed would include the peer's flag, which is
            // still false at this point on a fresh call.
            connectionWorkLinkSupport.SendSupportsWorkLinkEvent(SelfIsAllowed);

            SendUpdate();
        }

        /// <summary>
        /// Gets called when the user disconnects from a room.
        /// </summary>
        private void ConnectionEventer_OnDisconnected(CallSessionChange sessionChange)
        {
            // Both are reset so the next call starts with the peer's support unknown, not carried
            // over from this one.
            isConnected = false;
            OtherIsAllowed = false;

            SendUpdate();
        }

        /// <summary>
        /// Gets called when we recieve a connection support packet from the other client.
        /// </summary>
        /// <param name="sender">The Connection Support packet that the network serialized from.</param>
        /// <param name="e">The ConnectionWorkLinkSupportEventArgs which contain the data about how the other user is set up.</param>
        private void ConnectionWorkLinkSupport_OnConnectionWorkLinkSupport(object sender, ConnectionWorkLinkSupportEventArgs e)
        {
            // This can arrive at any time; it only affects permissions while isConnected is true.
            OtherIsAllowed = e.ClientSupportsWorkLink;

            SendUpdate();
        }

        /// <summary>
        /// Clean up objects
        /// </summary>
        public override void CleanUp()
        {
            // Unsubscribes exactly the handlers subscribed in the constructor, so the event
            // sources no longer keep this instance alive.
            base.CleanUp();

            companyService.OnSelectedCompanyUpdated -= OnCompanyUpdated;
            connectionEventer.OnConnected -= ConnectionEventer_OnConnected;
            connectionEventer.OnReconnected -= ConnectionEventer_OnConnected;
            connectionEventer.OnDisconnected -= ConnectionEventer_OnDisconnected;
            connectionWorkLinkSupport.OnConnectionWorkLinkSupport -= ConnectionWorkLinkSupport_OnConnectionWorkLinkSupport;

        }

        /// <summary>
        /// Gets called when the company gets changed in the application.
        /// </summary>
        /// <param name="sender">The object which sent this event.</param>
        /// <param name="e">The event args.</param>
        private void OnCompanyUpdated(object sender, EventArgs e)
        {
            SendUpdate();
        }

        /// <summary>
        /// Sends an update to listeners.
        /// </summary>
        private void SendUpdate()
        {
            // The event carries no data; listeners re-read IsUserPermitted and the other
            // properties after it fires.
            PermissionsUpdated?.Invoke(this, EventArgs.Empty);
        }
    }
}
