/*
 * Keeps one user settings object in memory and writes it to user storage under a fixed key
 * whenever any of its settings changes. The constructor loads settings at once and reloads them on
 * every login status change. When no one is logged in or there is no user, a new default object is
 * used instead of reading storage. Each load unhooks the change handler from the old object before
 * hooking the new one, so only the current object triggers saves.
 */
using System;
using Scope.Core;

namespace Scope.RemoteAR.Services
{
    /// <summary>
    /// Service for keeping and saving user specific settings.
    /// </summary>
    public class UserSettingsService : ServiceBase, IUserSettingsService
    {
        /// <inheritdoc/>
        public IUserSettings Settings => settings;
        private UserSettings settings;

        /// <summary>
        /// Key for loading and saving user settings
        /// </summary>
        public const string SETTINGS_KEY = "GENERAL_SETTINGS";

        private readonly IAuthenticationService authService;
        private readonly IUserStorage userStorage;

        /// <summary>
        /// Create new UserSettingsService
        /// </summary>
        /// <param name="authService">Authentication service (dependency)</param>
        /// <param name="userStorage">User storage service (dependency)</param>
        /// <exception cref="ArgumentNullException">Thrown if argument is null</exception>
        public UserSettingsService(IAuthenticationService authService, IUserStorage userStorage)
        {
            this.authService = authService ?? throw new ArgumentNullException(nameof(authService));
            this.userStorage = userStorage ?? throw new ArgumentNullException(nameof(userStorage));
            authService.OnLoginStatusChanged += OnLoginStatusChanged;
            Load();
        }

        private void OnSettingChanged(object sender, SettingChangedEventArgs e)
        {
            Save();
        }

        private void OnLoginStatusChanged(object sender, EventArgs e)
        {
            Load();
        }

        private void Load()
        {
            // Null only on the first call, from the constructor.
            if (settings != null)
            {
                settings.SettingsChanged -= OnSettingChanged;
            }

            if (authService.LoginStatus == LoginStatus.None || authService.User == null)
            {
                settings = new UserSettings();
            }
            else
            {
                settings = userStorage.Get(SETTINGS_KEY, new UserSettings());
            }

            // Changes to a default object created while logged out also reach Save.
            settings.SettingsChanged += OnSettingChanged;
        }

        private void Save()
        {
            userStorage.Set(SETTINGS_KEY, settings);
        }

        /// <inheritdoc/>
        public override void CleanUp()
        {
            base.CleanUp();
            authService.OnLoginStatusChanged -= OnLoginStatusChanged;
            // Settings is never null here, because the constructor always runs Load first.
            settings.SettingsChanged -= OnSettingChanged;
        }
    }
}
