/*
 * Holds three in-memory user preferences. Each setter raises SettingsChanged with the property
 * name and the new value, but only when the value actually differs, so assigning the same value
 * again is silent. Nothing here loads or saves the values.
 */
using System;
using Scope.Core;

namespace Scope.RemoteAR.Services
{
	public class UserSettings : IUserSettings
	{
		public event EventHandler<SettingChangedEventArgs> SettingsChanged;

		private ContactsSortMode contactsSortMode;
		public ContactsSortMode ContactsSortMode
		{
			get => contactsSortMode;
			set
			{
				// This comparison stops an unchanged assignment from raising SettingsChanged, and
				// the other two setters follow the same pattern.
				if (value != contactsSortMode)
				{
					contactsSortMode = value;
					SettingsChanged?.Invoke(this, new SettingChangedEventArgs(nameof(ContactsSortMode), value));
				}
			}
		}


		private ScenariosSortMode scenariosSortMode;
		public ScenariosSortMode ScenariosSortMode
		{
			get => scenariosSortMode;
			set
			{
				if (value != scenariosSortMode)
				{
					scenariosSortMode = value;
					SettingsChanged?.Invoke(this, new SettingChangedEventArgs(nameof(ScenariosSortMode), value));
				}
			}
		}

		private bool launchExternalAppForAttachmentOkayed;
		public bool LaunchExternalAppForAttachmentOkayed
		{
			get => launchExternalAppForAttachmentOkayed;
			set
			{
				if (value != launchExternalAppForAttachmentOkayed)
				{
					launchExternalAppForAttachmentOkayed = value;
					SettingsChanged?.Invoke(this, new SettingChangedEventArgs(nameof(LaunchExternalAppForAttachmentOkayed), value));
				}
			}
		}
	}
}
