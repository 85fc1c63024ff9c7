using System;

namespace Scope.Core
{
	/// <summary>A service that looks up alignment warning state</summary>
	public interface IAlignmentWarningService : IService
	{
		/// <summary>
		/// Raised when alignment needs the user's attention.
		/// </summary>
		event EventHandler AlignmentWarning;
		bool WillWarnForStep(int stepId);
	}
}
