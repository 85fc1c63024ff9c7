/*
 * Carries a changed setting's name and its new value, boxed as object.
 */
using System;

namespace Scope.RemoteAR.Services
{
	public class SettingChangedEventArgs : EventArgs
	{
		public string SettingName { get; }

		public object Value { get; }

		public SettingChangedEventArgs(string setting, object value)
		{
			SettingName = setting;
			Value = value;
		}
	}
}
