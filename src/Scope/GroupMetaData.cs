/*
 * Group metadata whose Invisible flag is kept as a boolean entry under the "Invisible" key in the
 * base store.
 */
using System;
using Scope.Publishing;

namespace Scope
{
	[Serializable]
	[WorkLinkPublishAllDataMembers]
	[WorkLinkPublishIncludeSuperClass]
	public class GroupMetaData : MetaData
	{
		private const string INVISIBLE_KEY = "Invisible";

		public bool Invisible
		{
			get { return GetBool(INVISIBLE_KEY); }
			set { SetBool(INVISIBLE_KEY, value); }
		}
	}
}
