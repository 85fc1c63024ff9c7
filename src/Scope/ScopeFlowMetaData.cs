/*
 * Flow metadata whose AutoPlayInsets flag, a boolean entry in the base store, makes
 * StartCurrentStep play step insets automatically.
 */
using System;
using Scope.Publishing;

namespace Scope
{
	[Serializable]
	[WorkLinkPublishAllDataMembers]
	public class ScopeFlowMetaData : MetaData
	{
		private const string AUTO_PLAY_INSETS_KEY = "AutoPlayInsets";

		public bool AutoPlayInsets
		{
			get { return GetBool(AUTO_PLAY_INSETS_KEY); }
			set { SetBool(AUTO_PLAY_INSETS_KEY, value); }
		}
	}
}
