using System;

namespace Scope
{
	/// <summary>For convenience in events about a step</summary>
	public class LinkNameStepChangedEventArg : EventArgs
	{
		/// <summary>The link name of the NavigationLinkManager that the step should be attached to.</summary>
		public readonly string LinkName;
		
		/// <summary>
		/// The link name is stored as given, with no check for null or empty.
		/// </summary>
		public LinkNameStepChangedEventArg(string linkName)
		{
			this.LinkName = linkName;
		}
	}
}
