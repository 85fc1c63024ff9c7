/*
 * User preferences for allowing external apps to launch attachments and for sorting contacts and
 * scenarios, with an event carrying SettingChangedEventArgs.
 */
using System;
using Scope.Core;

namespace Scope.RemoteAR.Services
{
    public interface IUserSettings
    {
        event EventHandler<SettingChangedEventArgs> SettingsChanged;
        bool LaunchExternalAppForAttachmentOkayed { get; set; }
        ContactsSortMode ContactsSortMode { get; set; }
        ScenariosSortMode ScenariosSortMode { get; set; }
    }
}
